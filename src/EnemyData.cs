/*
 * Pairs a Transform with an enemy prefab and keeps a settable CreatedObj reference. The prefab is
 * read back through EnemyGameObject, and neither the Transform nor the prefab can be changed after
 * construction.
 */
using UnityEngine;

public class EnemyData {
    Transform transform;
    GameObject enemyPrefab;
    GameObject createdObj;

    public EnemyData(Transform transform, GameObject enemyPrefab) {
        this.enemyPrefab = enemyPrefab;
        this.transform = transform;
    }

    public Transform Transform {
        get { return transform; }
    }

    public GameObject CreatedObj {
        get { return createdObj; }
        set { createdObj = value; }
    }

    public GameObject EnemyGameObject {
        get { return enemyPrefab; }
    }
}

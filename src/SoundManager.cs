/*
 * Plays random radio clips with random gaps of 5 to 20 seconds while the game is neither stopped
 * nor ended. It also plays a one-off victory clip on request. The gap timer only advances while
 * the radio source is silent, so each gap is measured from the end of the previous clip.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    #region Private Variables

    private static SoundManager _instance;
    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }

    [SerializeField]
    private AudioSource m_VictoryAudioSource = null;

    [SerializeField]
    private AudioSource m_RadioAudioSource = null;

    [SerializeField]
    private AudioClip m_VictoyAudio = null;

    [SerializeField]
    private AudioClip[] m_RadioAudios = null;

    private float m_CurrentRadioTime;
    private float m_RandomRadioAudioTime;

    #endregion

    #region Methods

    void Start () {
        m_RandomRadioAudioTime = Random.Range(5f, 20f);
    }

    void Update () {

        if (GameManager.Instance.IsGameStopped == false && GameManager.Instance.IsGameEnded == false)
        {
            if (m_CurrentRadioTime > m_RandomRadioAudioTime)
            {
                // Reset before picking the next gap so the count starts fresh.
                m_CurrentRadioTime = 0;
                m_RandomRadioAudioTime = Random.Range(5f, 20f);
                // Integer Random.Range excludes the upper bound, giving an index from 0 to Length
                // - 1.
                int randAudioSelect = Random.Range(0, m_RadioAudios.Length);
                m_RadioAudioSource.PlayOneShot(m_RadioAudios[randAudioSelect]);
            }
            else if (m_RadioAudioSource.isPlaying == false)
            {
                m_CurrentRadioTime += Time.deltaTime;
            }
        }
    }

    public void PlayVictoryAudio()
    {
        m_VictoryAudioSource.PlayOneShot(m_VictoyAudio);
    }

    #endregion
}

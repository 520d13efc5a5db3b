// Plain stand-in for the in-house ad library (it cannot be had here, and its ad server is not
// rebuilt): a request is logged and counted, and nothing is shown.
using UnityEngine;

namespace SolveDor.Ad
{
    public class InHouseAd
    {
        public static InHouseAd Instance { get; } = new InHouseAd();

        public int RequestCount { get; internal set; }

        public void SendAdRequest()
        {
            RequestCount++;
            Debug.Log("InHouseAd: ad request sent");
        }
    }
}

// Stand-in for the Mobilecore ad SDK: shows no ad, only logs that the offerwall was asked for.
using UnityEngine;

namespace UnityAndroid {

    public class MobilecoreAndroid {

        public MobilecoreAndroid(GameObject listener) {
        }

        public void ShowOfferwall() {
            Debug.Log("Mobilecore: offerwall asked for (no ad is shown)");
        }
    }
}

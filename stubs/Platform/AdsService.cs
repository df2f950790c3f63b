// Stand-in for the device's ad SDK (Dalrovik.Platform.Ads): an interstitial is shown and closed at
// once; banners are shown and hidden by tag, printed and kept.
using System;
using System.Collections.Generic;
using Dalrovik.Platform.Core;

namespace Dalrovik.Platform.Ads
{
    public class AdsService : IAdsService
    {
        /// <summary>Tags of the banners on screen.</summary>
        public readonly HashSet<string> Banners = new HashSet<string>();

        public ServiceResponse<AdsResponseCode> ShowInterstitial(string adTag, float timeout)
        {
            var h = new ServiceResponseHandle<AdsResponseCode>();
            Console.WriteLine("[ads] interstitial " + adTag + " shown and closed");
            h.Fulfill(AdsResponseCode.Success);
            return h.ServiceResponse;
        }

        public void ShowBanners(string tag)
        {
            if (Banners.Add(tag))
            {
                Console.WriteLine("[ads] banner " + tag + " shown");
            }
        }

        public void RefreshBanners(string tag) { }

        public void HideBanners(string tag)
        {
            if (Banners.Remove(tag))
            {
                Console.WriteLine("[ads] banner " + tag + " hidden");
            }
        }

        public void HideAllBanners()
        {
            foreach (string tag in new List<string>(Banners))
            {
                HideBanners(tag);
            }
        }

        public void DisableAds() { }
    }
}

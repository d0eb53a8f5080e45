#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }
}
#endif

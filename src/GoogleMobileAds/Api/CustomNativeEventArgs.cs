#if UNITY_EDITOR || UNITY_ANDROID || UNITY_IPHONE
using GoogleMobileAds.Common;
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
#endif

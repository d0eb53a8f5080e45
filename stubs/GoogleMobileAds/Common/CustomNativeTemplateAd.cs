// Stand-in for the mobile ads SDK: the native ad type that CustomNativeEventArgs names; never made here.
namespace GoogleMobileAds.Common
{
	public class CustomNativeTemplateAd {
	}
}

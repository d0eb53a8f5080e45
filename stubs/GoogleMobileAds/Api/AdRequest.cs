// Stand-in for the mobile ads SDK: an ad request, empty, made by its Builder.
namespace GoogleMobileAds.Api
{
	public class AdRequest {
		public class Builder {
			public AdRequest Build() {
				return new AdRequest();
			}
		}
	}
}

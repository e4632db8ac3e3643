/// <summary>
/// Members are numbered 0 to 9 in declaration order, so an unset field means the standard banner
/// type. The invalid type is 9, the last value. Names keep the kGAD prefix as written.
/// </summary>
public enum BannerSize
{
	// The AdMob ad banner, at 320×50 points for phones and 468×60 points for tablets.
	kGADAdSizeBannerType = 0,
	
	// The AdMob ad banner, at 320×100 points for phones and 468×90 points for tablets.
	kGADAdSizeLargeBannerType = 1,
	
	// The AdMob ad rectangle, at 300×250 points.
	kGADAdSizeMediumRectangleType = 2,
	
	// The AdMob ad banner, at 468×60 points.
	kGADAdSizeFullBannerType = 3,
	
	// The AdMob ad banner, at 728×90 points.
	kGADAdSizeLeaderboardType = 4,
	
	// The AdMob ad skyscraper, at 120×600 points.
	kGADAdSizeSkyscraperType = 5,
	
	// The Smart ad banner for portrait orientation, at full width and 32, 50, or 90 points height,
	// depending on the device.
	kGADAdSizeSmartBannerPortraitType = 6,
	
	// The Smart ad banner for landscape orientation, at full width and 32, 50, or 90 points height,
	// depending on the device.
	kGADAdSizeSmartBannerLandscapeType = 7,
	
	// A banner ad that is fluid in height. There is no predefined width or height here. The application
	// supplies the width, and will receive a best-fit-height banner. This is guaranteed to
	// fill width exactly, and the returned height will be no smaller than 50dp.
	kGADAdSizeFluidType = 8,
	
	// Used for testing invalid input.
	kGADAdSizeInvalidType = 9
}

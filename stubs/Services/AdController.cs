// Stand-in for the ad service (Cross.Android.Ad): no ad is shown here, so there is nothing to close.
namespace Cross.Android.Ad {
    public static class AdController {
        public static void AllClose() {
        }
    }
}

/*
 * Holds form field key strings for Facebook, LINE and Twitter posts; all three classes share the
 * device_id and type key texts.
 */
namespace Cross {
    public static class FacebookPost {
        public const string DeviceId = "device_id";
        /// <summary>
        /// FacebookPost adds two Facebook id keys and a row id key.
        /// </summary>
        public const string UserFacebookId = "user_facebook_id";
        public const string ReceiveFacebookId = "receive_facebook_id";
        public const string RowId = "row_id";
        public const string Type = "type";
    }

    public static class LinePost {
        public const string DeviceId = "device_id";
        public const string Type = "type";
    }

    public static class TwitterPost {
        public const string DeviceId = "device_id";
        public const string Type = "type";
    }
}

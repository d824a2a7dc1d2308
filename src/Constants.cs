public static class Constants
{
    public static class SocialVariables
    {
        public static class Facebook
        {
            /// <summary>
            /// Requested at login; posting to the wall needs publish_stream.
            /// </summary>
            public static readonly string[] Permissions = new string[] { "publish_stream" };
        }
    }
}

namespace HeyAliens
{
#if WINDOWS || XBOX
    internal static class Program
    {
        /// <summary>
        /// The main entry point.
        /// </summary>
        private static void Main(string[] args)
        {
            B360.Run<AliensGame>();
        }
    }
#endif
}

namespace Phone
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The start (server setting, Mobile.App, the page it shows) comes with [D].
            PhoneStandIn.Init();
        }
    }
}

namespace Example
{
    using System;

    using Brimerel.TriPlusII.DataObjects;
    using Brimerel.TriPlusII.Services;

    /// <summary>
    /// Drives the local application service through ApplicationServiceProxy.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            ApplicationServiceProxy proxy = new ApplicationServiceProxy();
            Console.WriteLine("StartServices: " + proxy.StartServices());

            AppEnvironment environment = new AppEnvironment();
            environment.DeviceName = "Example autosampler";
            bool result = false;
            // SetAppEnvironment reports through result, not a return value, so result starts
            // false.
            proxy.SetAppEnvironment(environment, ref result);
            Console.WriteLine("SetAppEnvironment result: " + result);

            proxy.StopServices();
            Console.WriteLine("StopServices called");
            proxy.Exit();
            Console.WriteLine("Exit called");
        }
    }
}

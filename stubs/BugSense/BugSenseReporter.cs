// Stand-in for the BugSense crash reporter: StartSession only logs a line, no report is sent.
using System;

public static class BugSenseReporter
{
    public static void StartSession(string appName, string appVersion, string apiKey)
    {
        Console.WriteLine("BugSense: session for {0} {1} (not reported)", appName, appVersion);
    }
}

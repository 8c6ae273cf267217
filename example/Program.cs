using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        var host = new Host();
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            var output = host.Run(line);
            if (output != "") Console.WriteLine(output);
        }
        PlayerPrefs.Save();
    }
}

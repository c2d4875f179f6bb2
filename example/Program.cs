using System;

/// <summary>
/// The start: reads commands, one a line, until its input ends.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Host.Execute(line);
        }
    }
}

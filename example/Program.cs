using System;

/// <summary>
/// Reads commands, one a line, from standard input and prints what changes on screen.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.Write(Host.Start());
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            if (line.Trim().Length == 0) continue;
            try
            {
                Console.Write(Host.Do(line));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        Host.Quit();
    }
}

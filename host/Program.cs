using System;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("The game host: nothing to start yet.");
        return 0;
    }
}

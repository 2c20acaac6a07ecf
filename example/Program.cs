// The start: does the host's part of the Unity player for the scripts (coming with its own issue).
public static class Program
{
    public static void Main()
    {
    }
}

public static class PeopleExample
{
    public static void Run()
    {
    }
}

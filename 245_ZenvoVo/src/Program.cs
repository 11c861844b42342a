namespace ZenvoVo
{
    class Program
    {
        static void Main(string[] args)
        {
            var obj = new ZenvoVo();
            // DoUnzip catches every exception; a failure is logged and sets exit code 1.
            obj.DoUnzip(args);
        }
    }
}

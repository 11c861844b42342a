namespace ZenvoVo
{
    class Program
    {
        static void Main(string[] args)
        {
            var obj = new ZenvoVo();
            // DoUnzip catches every exception, so failures appear only in the log.
            obj.DoUnzip(args);
        }
    }
}

using System;
using System.Text;
using Mydb;

namespace Example
{
    class Program
    {
        static void Main()
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.WriteLine(CData.ShowDateJieQi());

            SettingManager setting = new SettingManager();
            Console.WriteLine("ServerIP: " + setting.ServerIP);
            Console.WriteLine("ServerName: " + setting.ServerName);
            Console.WriteLine("UserName: " + setting.UserName);
        }
    }
}

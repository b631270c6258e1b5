// Stand-in for the phone: starts the real App on the stand-in platform, prints the screen after
// each command and reads commands (tap, type, pick, date, answer, back, menu, quit) from standard input.
using Phone;
using WaterApp.Helpers.Webs;

var server = Environment.GetEnvironmentVariable("WATERAPP_SERVER");
if (!string.IsNullOrEmpty(server))
    WebMethods.ServerAddress = server;
var properties = Environment.GetEnvironmentVariable("WATERAPP_PROPERTIES")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WaterApp", "properties.json");

var phone = new PhonePlatform(properties);
phone.Start(() => new WaterApp.App());
Console.Write(phone.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    try
    {
        if (!phone.Execute(line))
            break;
    }
    catch (Exception e) when (e is CommandException || e is FormatException)
    {
        Console.WriteLine("  ?? " + e.Message);
    }
    Console.Write(phone.Screen());
}

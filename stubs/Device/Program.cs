// Stand-in of the device for the app: the shell that boots the app and reads commands from standard input.
using System;
using System.Collections.Generic;
using Android.Stubs;

string data = "device-data", address = null;
var prefs = new Dictionary<string, string>();
var bonded = new List<KeyValuePair<string, string>>();
for (int i = 0; i < args.Length; i += 2)
{
	var pair = i + 1 < args.Length ? args[i + 1].Split('=', 2) : new string[0];
	if (args[i] == "--data" && pair.Length > 0)
		data = args[i + 1];
	else if (args[i] == "--address" && pair.Length > 0)
		address = args[i + 1];
	else if (args[i] == "--pref" && pair.Length == 2)
		prefs[pair[0]] = pair[1];
	else if (args[i] == "--bonded" && pair.Length == 2)
		bonded.Add(new KeyValuePair<string, string>(pair[0], pair[1]));
	else
	{
		Console.Error.WriteLine("usage: Device [--data DIR] [--address BLUETOOTH_ADDRESS] [--pref KEY=VALUE]... [--bonded NAME=ADDRESS]...");
		return 2;
	}
}

Device.Logged += Console.WriteLine;
Device.Boot(typeof(Dicom.BELLAVANReceiveSmart.Droid.BELLAVANReceiveSmartApp).Assembly, data, prefs, bonded, address);
Console.WriteLine(Device.ScreenText());
string line;
while ((line = Console.ReadLine()) != null)
{
	var w = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
	if (w.Length == 0)
		continue;
	string arg = w.Length > 1 ? w[1] : null, rest = w.Length > 2 ? w[2] : null, all = line.Trim().Substring(w[0].Length).Trim();
	try
	{
		switch (w[0])
		{
			case "show": break;
			case "tap": Device.Tap(arg, rest == null ? 0 : int.Parse(rest)); break;
			case "type": Device.Type(arg, rest ?? ""); break;
			case "ime": Device.Ime(arg); break;
			case "item": Device.Item(arg, int.Parse(rest)); break;
			case "select": Device.Select(arg, int.Parse(rest)); break;
			case "menu": Device.Menu(arg); break;
			case "back": Device.Back(); break;
			case "ok": Device.Ok(); break;
			case "cancel": Device.Cancel(); break;
			case "scan": Device.Scan(all); break;
			case "photo": Device.Photo(all); break;
			case "clip": Device.Clip(all); break;
			case "wait": break;
			case "quit": Device.Quit(); return 0;
			default: throw new InvalidOperationException("commands: show, tap ID [N], type ID TEXT, ime ID, item ID N, select ID N, menu ID, back, ok, cancel, scan CODE, photo FILE, clip TEXT, wait, quit");
		}
	}
	catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is ArgumentNullException)
	{
		Console.WriteLine("error: " + e.Message);
	}
	Device.WaitIdle();
	Console.WriteLine(Device.ScreenText());
}
Device.Quit();
return 0;

// Stand-in for the phone itself, and the program's start: it starts VocabularyApp, prints the screen
// after every step, and reads the user's steps from standard input, one a line:
// tap TEXT, hold TEXT, type TEXT, back. The end of the input closes the app.
using System;
using Microsoft.Phone;
using VocabularyApp;

Phone.Start(new App().RootFrame);
Console.WriteLine(Phone.Screen());
string line;
while (!Phone.IsClosed && (line = Console.ReadLine()) != null)
{
    string[] step = line.Split(' ', 2);
    string text = step.Length == 2 ? step[1] : "";
    Console.WriteLine("\n> " + line);
    bool done = true;
    switch (step[0])
    {
        case "tap": done = Phone.Tap(text); break;
        case "hold": done = Phone.Hold(text); break;
        case "type": done = Phone.Type(text); break;
        case "back": Phone.Back(); break;
        default: done = false; break;
    }
    Console.WriteLine(Phone.IsClosed ? "(closed)" : done ? Phone.Screen() : "nothing shown as " + text);
}
if (!Phone.IsClosed)
{
    Phone.Close();
}

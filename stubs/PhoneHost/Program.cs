// Stand-in for the phone itself (the Android/iOS heads need workloads this machine lacks): starts miraVan on the
// phone host and reads commands, one a line, from standard input; at the end of the input it quits.
//   dotnet run --project stubs/PhoneHost -- [--server URL] [--data DIR] [--printer NAME]... [--picture FILE]
using System;

namespace PhoneHost
{
    public static class Program
    {
        public const string Help =
@"commands (N: the number show printed, or an x:Name):
  show                 the page in front and its visible controls
  type N TEXT          set the text of an Entry, Editor or SearchBar (the rest of the line; nothing clears it)
  enter N              the keyboard's enter key on an Entry/Editor (Completed) or SearchBar (search)
  tap N                tap a Button, ImageButton, toolbar item, or the nearest view with a tap gesture
  toggle N             flip a Switch or CheckBox, check a RadioButton
  pick N VALUE         choose a Picker item by its text, a DatePicker date yyyy-MM-dd, a TimePicker time HH:mm,
                       a Slider/Stepper value
  item N ROW           tap row ROW of list N (ListView: ItemTapped/ItemSelected; CollectionView: selection)
  item N ROW M         tap the M-th tappable ([M ...]) inside that row
  refresh N            pull list N (or its RefreshView) to refresh
  answer TEXT          answer the alert/action sheet (button text) or prompt (the typed text)
  back                 the phone's back key (dismisses a dialog, closes a popup, pops a page)
  wait SECONDS         let timers and background work run
  quit                 leave (so does the end of the input)";

        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Phone phone;
            try
            {
                phone = Phone.Start(args);
            }
            catch (ArgumentException e)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }
            catch (Exception e)
            {
                Console.WriteLine("!!! the app failed to start: " + e);
                return 1;
            }
            using (phone)
            {
                Console.Write(phone.TakeOutput());
                string line;
                while (!phone.HasQuit && (line = Console.ReadLine()) != null)
                {
                    Console.WriteLine("> " + line);
                    Console.Write(phone.Run(line));
                    Console.Out.Flush();
                }
            }
            Console.Out.Flush();
            Environment.Exit(0); // threads the app may have left running do not keep the process alive
            return 0;
        }
    }
}

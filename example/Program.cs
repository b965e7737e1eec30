/*
 * Creates and starts one instance of the module, then acts as its wiring from the console. After
 * both initialize calls, each non-public instance field of the module class is read by reflection
 * into a name-to-object map. Every output, whether single or in an array, gets a handler that
 * prints its changes. IP and PORT are filled from the arguments before FunctionMain runs, so
 * changes made during start-up are printed too. Each later line names a signal and is dispatched
 * by that signal's runtime type until standard input ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Crestron.Logos.SplusObjects;
using UserModule_SYROTEC_CTRL;

namespace ModuleHost
{
    /// <summary>
    /// Does the control system's part for one module: loads it with IP and PORT, then drives its
    /// inputs from typed lines and prints each change of its outputs.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            ushort port;
            if (args.Length != 2 || !ushort.TryParse(args[1], out port))
            {
                Console.WriteLine("usage: ModuleHost IP PORT");
                return;
            }
            var module = new UserModuleClass_SYROTEC_CTRL("SYROTEC_CTRL", "1", CrestronStringEncoding.eEncodingASCII);
            module.LogosSplusInitialize();
            module.LogosSimplSharpInitialize();
            // Fields that are not signals land in the map as well; they match none of the type
            // tests below. Two fields with one name would make ToDictionary throw.
            Dictionary<string, object> signals = typeof(UserModuleClass_SYROTEC_CTRL)
                .GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .ToDictionary(field => field.Name, field => field.GetValue(module));
            foreach (var signal in signals)
            {
                string name = signal.Key;
                // DigitalOutput derives from AnalogOutput, so this cast catches single outputs of
                // both kinds.
                var output = signal.Value as AnalogOutput;
                if (output != null)
                    output.Changed += value => Console.WriteLine("{0} = {1}", name, value);
                // Called once per element type because an InOutArray<DigitalOutput> is not an
                // InOutArray<AnalogOutput>; for any other signal both calls return at once.
                Watch<DigitalOutput>(signal.Value, name);
                Watch<AnalogOutput>(signal.Value, name);
            }
            ((StringParameter)signals["IP"]).Value = args[0];
            ((UShortParameter)signals["PORT"]).Value = port;
            module.FunctionMain(null);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                object input;
                // An unknown name leaves input null, which fails every type test and reaches the
                // error message.
                signals.TryGetValue(words[0], out input);
                int index;
                ushort value;
                // Examples: IR_LEARN pushes a single input, DO_ON 5 pushes element 5 of an input
                // array, and AO_VALUE 2 500 sets element 2 of an analog array to 500.
                if (input is DigitalInput && words.Length == 1)
                    ((DigitalInput)input).Push();
                else if (input is AnalogInput && words.Length == 2 && ushort.TryParse(words[1], out value))
                    ((AnalogInput)input).Change(value);
                else if (input is InOutArray<DigitalInput> && words.Length == 2 && InRange(words[1], ((InOutArray<DigitalInput>)input).Count, out index))
                    ((InOutArray<DigitalInput>)input)[index].Push();
                else if (input is InOutArray<AnalogInput> && words.Length == 3 && InRange(words[1], ((InOutArray<AnalogInput>)input).Count, out index) && ushort.TryParse(words[2], out value))
                    ((InOutArray<AnalogInput>)input)[index].Change(value);
                else
                    Console.WriteLine("no such input: {0}", line);
            }
        }

        static bool InRange(string word, int count, out int index)
        {
            return int.TryParse(word, out index) && index >= 1 && index <= count;
        }

        static void Watch<T>(object signal, string name) where T : AnalogOutput
        {
            var array = signal as InOutArray<T>;
            if (array == null)
                return;
            for (int i = 1; i <= array.Count; i++)
            {
                // A copy for each pass, since the loop variable is shared by all the lambdas and
                // would print Count + 1 for every element.
                int index = i;
                array[i].Changed += value => Console.WriteLine("{0}[{1}] = {2}", name, index, value);
            }
        }
    }
}

/*
 * Speaks text through the system speech synthesizer, driven by command-line options. Main parses
 * arguments into Options, creates a synthesizer bound to the default audio device and stores it,
 * with the verbose flag, in static fields that SpeakOutText reads, so both must be set before it
 * runs. The --list switch prints the installed voices and exits before any speech; otherwise the
 * given text, or a built-in demo text, is spoken.
 */
using CommandLine;
using System.Speech.Synthesis;
using System;

namespace TTS
{
    class Program
    {
        /// <summary>
        /// Shared between Main and SpeakOutText; InitializeTTS assigns it only after parsing
        /// succeeds.
        /// </summary>
        static SpeechSynthesizer synth;
        static bool verbose;

        static int Main(string[] args)
        {
            string text = string.Empty;
            var options = new Options();
            // The factory hands the existing options instance to the parser to fill; on any other
            // result, such as --help or bad switches, nothing is spoken and Main returns 0.
            if (Parser.Default.ParseArguments(() => options, args).Tag == ParserResultType.Parsed)
            {
                // Values are available here
                synth = InitializeTTS();
                if (options.Verbose)
                {
                    verbose = true;
                }

                if (options.ListVoices)
                {
                    var voices = synth.GetInstalledVoices();
                    // Listing with no voices installed exits with code 1, the only nonzero exit
                    // code in this program.
                    if (voices == null || voices.Count == 0)
                    {
                        Console.WriteLine("No voices installed. Cannot proceed");
                        return 1;
                    }

                    Console.WriteLine();
                    Console.WriteLine("Installed voices");
                    Console.WriteLine();
                    Console.WriteLine("----------------------------");
                    Console.WriteLine();

                    foreach (var voice in voices)
                    {
                        Console.WriteLine(string.Format("Name: {0}", voice.VoiceInfo.Name));
                        Console.WriteLine(string.Format("Description: {0}", voice.VoiceInfo.Description));
                        Console.WriteLine(string.Format("Gender: {0}", voice.VoiceInfo.Gender));
                        Console.WriteLine(string.Format("Culture: {0}", voice.VoiceInfo.Culture));
                        Console.WriteLine();
                        Console.WriteLine(string.Format("To use this voice call the program like this: tts.exe --voice \"{0}\" -i \"{{your text}}\"", voice.VoiceInfo.Name));
                        Console.WriteLine();
                        Console.WriteLine("----------------------------");
                    }
                    Console.WriteLine();
                    return 0;
                }

                // Null or empty input falls back to the built-in demo text, so a bare run still
                // produces speech.
                if (string.IsNullOrEmpty(options.TextInput))
                {
                    Console.WriteLine("No text passed, demo text will be read. Use --help for help screen");
                    text = "Dies ist ein Demo Text. Übergeben Sie eine Zeichenkette um diese vorlesen zu lassen";
                }
                else
                {
                    text = options.TextInput;
                }
                // Speak is synchronous, so Main returns only after the text has been read out.
                SpeakOutText(text, options.Voice);
            }
            return 0;
        }

        static int SpeakOutText(string text, string voice)
        {
            if (!string.IsNullOrEmpty(voice))
            {
                try
                {
                    // SelectVoice throws if the name matches no installed voice; the catch leaves
                    // the synthesizer's current voice in place and speech continues with it.
                    synth.SelectVoice(voice);
                }
                catch (Exception ex)
                {
                    if (verbose)
                    {
                        Console.WriteLine("error in select voice: " + ex.ToString());
                    }
                    Console.WriteLine(string.Format("Selected voice {0} cannot be selected. Falling back to default", voice));
                }
            }
            else
            {
                // This label only feeds the verbose message below; it selects nothing.
                voice = "default";
            }

            if (verbose)
            {
                Console.WriteLine(string.Format("Trying to speak '{0}' with voice '{1}'", text, voice));
            }
            synth.Speak(text);
            return 0;
        }

        static SpeechSynthesizer InitializeTTS()
        {
            var synth = new SpeechSynthesizer();
            // Routes all later Speak output to the system's default playback device.
            synth.SetOutputToDefaultAudioDevice();
            return synth;
        }
    }
}

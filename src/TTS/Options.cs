/*
 * Declares the command-line switches that the CommandLine parser fills in: text to speak, verbose
 * logging, a voice-listing flag and a voice name.
 */
using CommandLine;
using CommandLine.Text;

namespace TTS
{
    class Options
    {
        [Option('i', "input", Required = false, HelpText = "The text to speak. Use \" around the text, e.g. \"Hello World\"")]
        public string TextInput { get; set; }

        [Option('v', "verbose", Default = false, HelpText = "Prints all messages to standard output.")]
        public bool Verbose { get; set; }

        [Option("list", Default = false, HelpText = "List all installed voices")]
        public bool ListVoices { get; set; }

        /// <summary>
        /// An empty Voice makes SpeakOutText keep the synthesizer's default voice.
        /// </summary>
        [Option("voice", Required = false, Default = "", HelpText = "The name of the voice to use (use --list to get the names)")]
        public string Voice { get; set; }
    }
}

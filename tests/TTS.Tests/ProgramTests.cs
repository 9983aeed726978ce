/*
 * Runs the built TTS program as a separate dotnet process for each test and checks its console
 * text together with the raw sound it sent to ALSA. Run gives every call a fresh temporary HOME
 * whose .asoundrc routes the default audio device into a file. Nothing is shared between runs, so
 * each test can compare audio from two separate calls byte for byte. The tests cover usage output,
 * voice listing, speaking input or demo text, voice selection with fallback, and verbose messages.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace TTS.Tests
{
    public class ProgramTests
    {
        // Runs the program with ALSA's default device pointed at a file: what it printed, and the sound it played
        static (string Output, byte[] Audio) Run(params string[] args)
        {
            var home = Directory.CreateTempSubdirectory().FullName;
            var audio = Path.Combine(home, "out.raw");
            // The file plugin appends raw samples through cat to out.raw, while the null slave
            // discards real playback. The file only exists if something was played.
            File.WriteAllText(Path.Combine(home, ".asoundrc"), "pcm.!default { type file slave.pcm \"null\" file \"|cat >> " + audio + "\" format \"raw\" }");
            var start = new ProcessStartInfo("dotnet", args.Prepend(Path.Combine(AppContext.BaseDirectory, "TTS.dll"))) { RedirectStandardOutput = true, RedirectStandardError = true };
            start.Environment["HOME"] = home;
            using (var process = Process.Start(start))
            {
                // Stderr is read asynchronously while stdout is read to the end, so neither pipe
                // can fill and block the child. Errors are appended after normal output.
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                // A missing file becomes an empty array, so "spoke nothing" can be checked with
                // Assert.Empty.
                return (output, File.Exists(audio) ? File.ReadAllBytes(audio) : new byte[0]);
            }
        }

        [Fact]
        public void HelpAndBadArgumentsPrintTheUsageScreenAndSpeakNothing()
        {
            var help = Run("--help");
            var bad = Run("--bogus");
            foreach (var option in new[] { "-i, --input", "-v, --verbose", "--list", "--voice" })
            {
                Assert.Contains(option, help.Output);
                Assert.Contains(option, bad.Output);
            }
            Assert.Contains("ERROR(S):", bad.Output);
            Assert.Contains("'bogus'", bad.Output);
            Assert.Empty(help.Audio);
            Assert.Empty(bad.Audio);
        }

        [Fact]
        public void ListPrintsTheInstalledVoices()
        {
            var run = Run("--list");
            Assert.Contains("Name: German", run.Output);
            Assert.Contains("Gender: Male", run.Output);
            // The trailing newline makes the culture exactly "de", so a longer name such as
            // "de-DE" would fail.
            Assert.Contains("Culture: de" + Environment.NewLine, run.Output);
            Assert.Empty(run.Audio);
        }

        [Fact]
        public void InputIsSpoken()
        {
            var run = Run("-i", "Hello World");
            Assert.DoesNotContain("No text passed", run.Output);
            Assert.NotEmpty(run.Audio);
        }

        [Fact]
        public void NoTextReadsTheDemoText()
        {
            var run = Run();
            Assert.Contains("No text passed, demo text will be read", run.Output);
            Assert.NotEmpty(run.Audio);
        }

        [Fact]
        public void VoiceSpeaksWithTheNamedVoice()
        {
            var german = Run("--voice", "German", "-i", "Guten Tag");
            Assert.DoesNotContain("cannot be selected", german.Output);
            Assert.NotEmpty(german.Audio);
            Assert.NotEqual(Run("-i", "Guten Tag").Audio, german.Audio);
        }

        [Fact]
        public void UnknownVoiceFallsBackToTheDefault()
        {
            var run = Run("--voice", "Nobody", "-i", "Hello");
            Assert.Contains("Selected voice Nobody cannot be selected. Falling back to default", run.Output);
            Assert.DoesNotContain("error in select voice", run.Output);
            Assert.Equal(Run("-i", "Hello").Audio, run.Audio);
        }

        [Fact]
        public void VerbosePrintsWhatItDoesAndTheVoiceError()
        {
            var run = Run("-v", "--voice", "Nobody", "-i", "Hello");
            Assert.Contains("error in select voice: System.ArgumentException", run.Output);
            Assert.Contains("Trying to speak 'Hello' with voice 'Nobody'", run.Output);
            Assert.Contains("Trying to speak 'Hello' with voice 'default'", Run("-v", "-i", "Hello").Output);
        }
    }
}

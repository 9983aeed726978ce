// Stand-in for Windows' System.Speech off Windows: only the members TTS calls,
// with the speaking and the voice list handed to Debian's espeak-ng program.
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace System.Speech.Synthesis
{
    /// <summary>
    /// Unlike System.Speech, this stub's enum has no Neutral member, so a voice can only come out
    /// as NotSet, Male or Female.
    /// </summary>
    public enum VoiceGender { NotSet, Male, Female }

    public class VoiceInfo
    {
        public string Name { get; internal set; }
        public string Description { get; internal set; }
        public VoiceGender Gender { get; internal set; }
        public CultureInfo Culture { get; internal set; }
        internal string File { get; set; }
    }

    public class InstalledVoice
    {
        public VoiceInfo VoiceInfo { get; internal set; }
    }

    public class SpeechSynthesizer
    {
        VoiceInfo selected;

        // espeak-ng plays to the default audio device unless told otherwise
        public void SetOutputToDefaultAudioDevice()
        {
        }

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            // columns: Pty, Language, Age/Gender, VoiceName, File, Other Languages
            return RunEspeak("--voices").Split('\n').Skip(1)
                .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .Where(cols => cols.Length >= 5)
                .Select(cols => new InstalledVoice
                {
                    VoiceInfo = new VoiceInfo
                    {
                        Name = cols[3],
                        Description = string.Format("espeak-ng voice {0} ({1})", cols[3], cols[1]),
                        Gender = cols[2].EndsWith("F") ? VoiceGender.Female : cols[2].EndsWith("M") ? VoiceGender.Male : VoiceGender.NotSet,
                        Culture = ToCulture(cols[1]),
                        File = cols[4]
                    }
                }).ToList().AsReadOnly();
        }

        public void SelectVoice(string name)
        {
            selected = GetInstalledVoices().Select(voice => voice.VoiceInfo).FirstOrDefault(info => info.Name == name)
                ?? throw new ArgumentException("No espeak-ng voice is named " + name);
        }

        public void Speak(string textToSpeak)
        {
            RunEspeak(selected == null ? new[] { textToSpeak } : new[] { "-v", selected.File, textToSpeak });
        }

        static CultureInfo ToCulture(string language)
        {
            try
            {
                return CultureInfo.GetCultureInfo(language);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }

        static string RunEspeak(params string[] args)
        {
            var start = new ProcessStartInfo("espeak-ng", args) { RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException(string.Format("espeak-ng exited with code {0}", process.ExitCode));
                }
                return output;
            }
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace dump_builder.Tests
{
    /// <summary>
    /// Starts the built program in a terminal made by script(1), in a fresh folder, and answers
    /// its closing ReadKey.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory("dump_builder").FullName;

        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>A canonical 44-byte header followed by the samples.</summary>
        internal static byte[] Wav(int samples, ushort bits = 8, uint fmtSize = 16, uint? declared = null)
        {
            var wav = new byte[44 + samples];
            void Put(int at, uint value, int size) => BitConverter.GetBytes(value).AsSpan(0, size).CopyTo(wav.AsSpan(at));
            Encoding.ASCII.GetBytes("RIFF????WAVEfmt ").CopyTo(wav, 0);
            Encoding.ASCII.GetBytes("data").CopyTo(wav, 36);
            Put(4, (uint)(36 + samples), 4);
            Put(16, fmtSize, 4);
            Put(20, 1, 2);
            Put(22, 1, 2);
            Put(24, 22050, 4);
            Put(28, 22050u * bits / 8, 4);
            Put(32, bits / 8u, 2);
            Put(34, bits, 2);
            Put(40, declared ?? (uint)samples, 4);
            for (int i = 0; i < samples; i++)
                wav[44 + i] = (byte)(i + samples);
            return wav;
        }

        private string Run()
        {
            var dll = Path.Combine(AppContext.BaseDirectory, "dump_builder.dll");
            var start = new ProcessStartInfo("script") { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
            foreach (var arg in new[] { "-qec", $"dotnet \"{dll}\"", "/dev/null" })
                start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            process.StandardInput.Write("x");
            process.StandardInput.Close();
            var output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(60000));
            return output.Replace("\r", "");
        }

        private void Config(string text) => File.WriteAllText(Path.Combine(dir, "config.txt"), text);

        [Fact]
        public void BuildsTheImageFromAllSlots()
        {
            File.WriteAllBytes(Path.Combine(dir, "zero.wav"), Wav(5));
            File.WriteAllBytes(Path.Combine(dir, "bell.wav"), Wav(3));
            File.WriteAllBytes(Path.Combine(dir, "alarm.wav"), Wav(7));
            var paths = new System.Collections.Generic.Dictionary<string, string>
            {
                ["SAMPLE_0"] = "zero.wav", ["SAMPLE_bell"] = "bell.wav", ["SAMPLE_alarm16"] = "alarm.wav",
            };
            Config(string.Join("\n", typeof(ConfigReader).GetFields().Select(f =>
                $"{f.Name} = \"{(paths.TryGetValue(f.Name, out var p) ? p : "")}\"")));

            var output = Run();

            var dump = File.ReadAllBytes(Path.Combine(dir, "dump.bin"));
            Assert.Equal(448 + 5 + 3 + 7, dump.Length);
            uint At(int offset) => BitConverter.ToUInt32(dump, offset);
            foreach (var (slot, start, length) in new[] { (0, 448, 5), (1, 0, 0), (33, 453, 3), (54, 0, 0), (55, 456, 7) })
            {
                Assert.Equal((uint)start, At(slot * 8));
                Assert.Equal((uint)length, At(slot * 8 + 4));
                if (length > 0)
                    Assert.Equal(Wav(length).Skip(44), dump.Skip(start).Take(length));
            }
            Assert.Contains("#55: Sample alarm.wav; Start = 456; Len = 7\nTotal bytes: 463\nFile is saved as \"dump.bin\"", output);
        }

        [Fact]
        public void WritesASampleConfigurationWhenConfigIsMissing()
        {
            var output = Run();

            Assert.Contains("Configuration file \"config.txt\" not found!", output);
            Assert.Contains("SAMPLE_alarm3 = \"\"", File.ReadAllText(Path.Combine(dir, "test_config.txt")));
            var sample = new ConfigReader();
            sample.Load(Path.Combine(dir, "test_config.txt"));
            Assert.DoesNotContain(null, typeof(ConfigReader).GetFields().Select(f => f.GetValue(sample)));
            Assert.False(File.Exists(Path.Combine(dir, "config.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "dump.bin")));
        }

        [Theory]
        [InlineData("SAMPLE_0 = \"a.wav\"", "Invalid file \"a.wav\". Summary:\naudioFormat = 1, must be 1\nnumChannels = 1, must be 1\n"
            + "sampleRate = 22050, must be 22050\nblockAlign = 2, must be 1\nbitsPerSample = 16, must be 8\n")]
        [InlineData("SAMPLE_0 = \"b.wav\"", "File not found! \"b.wav\"")]
        [InlineData("SAMPLE_x = \"a.wav\"", "String parsing error: unknown key \"SAMPLE_x\"")]
        public void ReportsABadClipOrKeyAndWritesNoImage(string config, string message)
        {
            File.WriteAllBytes(Path.Combine(dir, "a.wav"), Wav(4, bits: 16));
            Config(config);

            Assert.Contains(message, Run());
            Assert.False(File.Exists(Path.Combine(dir, "dump.bin")));
        }
    }
}

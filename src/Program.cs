/*
 * Console entry point that turns the WAV files named in config.txt into the binary image dump.bin.
 * Main loads the configuration, then calls DoFile once per field in a fixed order, so each sound
 * lands in a known slot of a 56-slot TC_Dump. That dump is kept in a static field shared with
 * DoFile, which checks each WAV against one fixed format and adds its sample bytes. The first
 * failing file stops the run before Save, so no image is written. A missing config.txt instead
 * writes a sample file and ends the run.
 */
using System;

namespace dump_builder
{
    class Program
    {
        /// <summary>
        /// This is a relative path, resolved against the current working directory, as are the WAV
        /// paths and dump.bin.
        /// </summary>
        private static String ConfigFile = "config.txt";

        /// <summary>
        /// Created in Main before the first DoFile call, which adds to it.
        /// </summary>
        static TC_Dump flash_dump;

        static void Main(string[] args)
        {
            Console.WriteLine("Dump builder v2.0 for TalkingClock_v2.0");

            ConfigReader config = new ConfigReader();
            if (System.IO.File.Exists(ConfigFile))
            {
                try
                {
                    config.Load(ConfigFile);
                }
                catch (InvalidOperationException e)
                {
                    // A parse error is only printed. The run goes on with the fields set before
                    // the failing line, and the fields after it stay null.
                    Console.WriteLine(e.Message);
                }
            }
            else
            {
                Console.WriteLine("Configuration file \"{0}\" not found!", ConfigFile);
                Console.WriteLine("see the {0} file", "test_" + ConfigFile);
                // The sample is written under a different name than the one Main reads, so it must
                // be renamed to config.txt before a later run uses it.
                PutDefConfig("test_" + ConfigFile);
                Console.ReadKey();
                return;
            }

            // Each DoFile call below fills the next slot, and this count matches the 56 calls.
            flash_dump = new TC_Dump(56);

            try
            {
                // The call order fixes the slot index noted on each line, which is the index of
                // the table entry in dump.bin. Reordering these lines moves sounds to other slots.
                DoFile(config.SAMPLE_0);         // #00
                DoFile(config.SAMPLE_1m);        // #01
                DoFile(config.SAMPLE_1w);        // #02
                DoFile(config.SAMPLE_2m);        // #03
                DoFile(config.SAMPLE_2w);        // #04
                DoFile(config.SAMPLE_3);         // #05
                DoFile(config.SAMPLE_4);         // #06
                DoFile(config.SAMPLE_5);         // #07
                DoFile(config.SAMPLE_6);         // #08
                DoFile(config.SAMPLE_7);         // #09
                DoFile(config.SAMPLE_8);         // #10
                DoFile(config.SAMPLE_9);         // #11
                DoFile(config.SAMPLE_10);        // #12
                DoFile(config.SAMPLE_11);        // #13
                DoFile(config.SAMPLE_12);        // #14
                DoFile(config.SAMPLE_13);        // #15
                DoFile(config.SAMPLE_14);        // #16
                DoFile(config.SAMPLE_15);        // #17
                DoFile(config.SAMPLE_16);        // #18
                DoFile(config.SAMPLE_17);        // #19
                DoFile(config.SAMPLE_18);        // #20
                DoFile(config.SAMPLE_19);        // #21
                DoFile(config.SAMPLE_20);        // #22
                DoFile(config.SAMPLE_30);        // #23
                DoFile(config.SAMPLE_40);        // #24
                DoFile(config.SAMPLE_50);        // #25
                DoFile(config.SAMPLE_rovno);     // #26
                DoFile(config.SAMPLE_chas);      // #27
                DoFile(config.SAMPLE_chasov);    // #28
                DoFile(config.SAMPLE_chasa);     // #29
                DoFile(config.SAMPLE_minut);     // #30
                DoFile(config.SAMPLE_minuta);    // #31
                DoFile(config.SAMPLE_minuty);    // #32
                DoFile(config.SAMPLE_bell);      // #33
                DoFile(config.SAMPLE_minus);     // #34
                DoFile(config.SAMPLE_gradus);    // #35
                DoFile(config.SAMPLE_gradusa);   // #36
                DoFile(config.SAMPLE_gradusov);  // #37
                DoFile(config.SAMPLE_temperatura_out);  // #38
                DoFile(config.SAMPLE_temperatura_in);  // #39
                DoFile(config.SAMPLE_alarm1);    // #40
                DoFile(config.SAMPLE_alarm2);    // #41
                DoFile(config.SAMPLE_alarm3);    // #42
                DoFile(config.SAMPLE_alarm4);    // #43
                DoFile(config.SAMPLE_alarm5);    // #44
                DoFile(config.SAMPLE_alarm6);    // #45
                DoFile(config.SAMPLE_alarm7);    // #46
                DoFile(config.SAMPLE_alarm8);    // #47
                DoFile(config.SAMPLE_alarm9);    // #48
                DoFile(config.SAMPLE_alarm10);    // #49
                DoFile(config.SAMPLE_alarm11);    // #50
                DoFile(config.SAMPLE_alarm12);    // #51
                DoFile(config.SAMPLE_alarm13);    // #52
                DoFile(config.SAMPLE_alarm14);    // #53
                DoFile(config.SAMPLE_alarm15);    // #54
                DoFile(config.SAMPLE_alarm16);    // #55
                // Reached only when all 56 files were accepted; any earlier throw skips saving.
                flash_dump.Save("dump.bin");
                Console.WriteLine("");
                Console.WriteLine(flash_dump.GetSummary());
                Console.WriteLine("File is saved as \"dump.bin\"");
            }
            catch (InvalidOperationException ex)
            {
                Console.WriteLine("\r\n"+ex.Message);
            }
            catch
            {
                Console.WriteLine("\r\nUnknown error");
            }
            // Waits for a key so the console window stays open to show the result.
            Console.ReadKey();
        }

        /// <summary>
        /// Adds one slot per call. An empty path becomes an empty slot described as None. Otherwise
        /// the file must exist, parse and match the required format, or an
        /// InvalidOperationException carrying the reason is thrown and nothing is added.
        /// </summary>
        private static void DoFile(String file)
        {
            Console.Write("File \"");
            Console.ForegroundColor = ConsoleColor.Green;
            Console.Write(file);
            Console.ResetColor();
            Console.Write("\" ");

            if(file == "")
            {
                flash_dump.Add(new byte[0], "None");
                Console.WriteLine("OK");
                return;
            }

            PCMParser par = new PCMParser();
            PCMHead must_be = new PCMHead();
            // Required format: 22050 Hz, mono, PCM (format 1), 8 bits per sample and one byte per
            // frame. byteRate and the size fields are not compared.
            must_be.sampleRate = 22050;
            must_be.numChannels = 1;
            must_be.audioFormat = 1;
            must_be.bitsPerSample = 8;
            must_be.blockAlign = 1;
            PCMCompFields must_be_comp = new PCMCompFields();
            // All flags are cleared first and then only the five fields above are turned on, so
            // the unchecked fields may hold any value.
            must_be_comp.SetAll(false);
            must_be_comp.sampleRate = true;
            must_be_comp.numChannels = true;
            must_be_comp.audioFormat = true;
            must_be_comp.bitsPerSample = true;
            must_be_comp.blockAlign = true;
            
            if (!System.IO.File.Exists(file))
                throw new InvalidOperationException("File not found! \"" + file + "\"");
            try
            {
                par.Load(file);
            }
            catch (InvalidOperationException)
            {
                // Parser errors are rethrown unchanged so their specific message reaches Main;
                // without this, the general catch below would replace it.
                throw;
            }
            catch
            {
                // Other failures from Load, such as IO errors, are reported together with the file
                // name.
                throw new InvalidOperationException("Error opening file! \"" + file + "\"");
            }
            
            if (par.CompHeaders(must_be, must_be_comp))
                flash_dump.Add(par.PCMData, file);
            else
            {
                // The summary lists all five checked fields with their parsed and expected values,
                // not only the ones that differ.
                String sum = par.CompHeadersSummary(must_be, must_be_comp);
                throw new InvalidOperationException("Invalid file \"" + file + "\". Summary:\r\n" + sum);
            }

            Console.WriteLine("OK");
        }

        private static void PutDefConfig(String filename)
        {
            // Key order and quoting match what ConfigReader accepts. SAMPLE_alarm3 is given as an
            // empty pair of quotes, which produces an empty slot. Inside the C# literal each \\ is
            // one backslash, so the file holds paths such as wav\0.wav.
            const String conf = "; Test configuration file\r\n" +
                "; for build TalkingClock_v2.0 dump file\r\n" +
                "\r\n" +
                "SAMPLE_0 =      \"wav\\0.wav\"\r\n" +
                "SAMPLE_1m =     \"wav\\1m.wav\"\r\n" +
                "SAMPLE_1w =     \"wav\\1w.wav\"\r\n" +
                "SAMPLE_2m =     \"wav\\2m.wav\"\r\n" +
                "SAMPLE_2w =     \"wav\\2w.wav\"\r\n" +
                "SAMPLE_3 =      \"wav\\3.wav\"\r\n" +
                "SAMPLE_4 =      \"wav\\4.wav\"\r\n" +
                "SAMPLE_5 =      \"wav\\5.wav\"\r\n" +
                "SAMPLE_6 =      \"wav\\6.wav\"\r\n" +
                "SAMPLE_7 =      \"wav\\7.wav\"\r\n" +
                "SAMPLE_8 =      \"wav\\8.wav\"\r\n" +
                "SAMPLE_9 =      \"wav\\9.wav\"\r\n" +
                "SAMPLE_10 =     \"wav\\10.wav\"\r\n" +
                "SAMPLE_11 =     \"wav\\11.wav\"\r\n" +
                "SAMPLE_12 =     \"wav\\12.wav\"\r\n" +
                "SAMPLE_13 =     \"wav\\13.wav\"\r\n" +
                "SAMPLE_14 =     \"wav\\14.wav\"\r\n" +
                "SAMPLE_15 =     \"wav\\15.wav\"\r\n" +
                "SAMPLE_16 =     \"wav\\16.wav\"\r\n" +
                "SAMPLE_17 =     \"wav\\17.wav\"\r\n" +
                "SAMPLE_18 =     \"wav\\18.wav\"\r\n" +
                "SAMPLE_19 =     \"wav\\19.wav\"\r\n" +
                "SAMPLE_20 =     \"wav\\20.wav\"\r\n" +
                "SAMPLE_30 =     \"wav\\30.wav\"\r\n" +
                "SAMPLE_40 =     \"wav\\40.wav\"\r\n" +
                "SAMPLE_50 =     \"wav\\50.wav\"\r\n" +
                "SAMPLE_rovno =  \"wav\\rovno.wav\"\r\n" +
                "SAMPLE_chas =   \"wav\\chas.wav\"\r\n" +
                "SAMPLE_chasov = \"wav\\chasov.wav\"\r\n" +
                "SAMPLE_chasa =  \"wav\\chasa.wav\"\r\n" +
                "SAMPLE_minut =  \"wav\\minut.wav\"\r\n" +
                "SAMPLE_minuta = \"wav\\minuta.wav\"\r\n" +
                "SAMPLE_minuty = \"wav\\minuty.wav\"\r\n" +
                "SAMPLE_bell =   \"wav\\bell.wav\"\r\n" +
                "SAMPLE_minus = \"wav\\minus.wav\"\r\n" +
                "SAMPLE_gradus = \"wav\\gradus.wav\"\r\n" +
                "SAMPLE_gradusa = \"wav\\gradusa.wav\"\r\n" +
                "SAMPLE_gradusov = \"wav\\gradusov.wav\"\r\n" +
                "SAMPLE_temperatura_out = \"wav\\temperatura_out.wav\"\r\n" +
                "SAMPLE_temperatura_in = \"wav\\temperatura_in.wav\"\r\n" +
                "SAMPLE_alarm1 = \"wav\\alarm1.wav\"\r\n" +
                "SAMPLE_alarm2 = \"wav\\alarm2.wav\"\r\n" +
                "SAMPLE_alarm3 = \"\"\r\n" +
                "SAMPLE_alarm4 = \"wav\\alarm4.wav\"\r\n" +
                "SAMPLE_alarm5 = \"wav\\alarm5.wav\"\r\n" +
                "SAMPLE_alarm6 = \"wav\\alarm6.wav\"\r\n" +
                "SAMPLE_alarm7 = \"wav\\alarm7.wav\"\r\n" +
                "SAMPLE_alarm8 = \"wav\\alarm8.wav\"\r\n" +
                "SAMPLE_alarm9 = \"wav\\alarm9.wav\"\r\n" +
                "SAMPLE_alarm10 = \"wav\\alarm10.wav\"\r\n" +
                "SAMPLE_alarm11 = \"wav\\alarm11.wav\"\r\n" +
                "SAMPLE_alarm12 = \"wav\\alarm12.wav\"\r\n" +
                "SAMPLE_alarm13 = \"wav\\alarm13.wav\"\r\n" +
                "SAMPLE_alarm14 = \"wav\\alarm14.wav\"\r\n" +
                "SAMPLE_alarm15 = \"wav\\alarm15.wav\"\r\n" +
                "SAMPLE_alarm16 = \"wav\\alarm16.wav\"\r\n" +
                "\r\n; End of file\r\n";

            // WriteAllText overwrites any existing file of that name.
            System.IO.File.WriteAllText(filename, conf);
        }
    }
}

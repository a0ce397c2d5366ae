/*
 * Reads a line-based key = "value" text file into one public string field per known key, each
 * holding a sound file path. Load walks the file line by line, drops blank, one-character and ';'
 * comment lines, and passes the rest to ParseLine. ParseLine splits the line, checks the quoting
 * and assigns the unquoted value through a switch on the exact key. A malformed line or
 * unrecognised key stops loading with an InvalidOperationException, so fields set by earlier lines
 * keep their values and fields for later lines stay null.
 */
using System;

namespace dump_builder
{
    /// <summary>
    /// After Load, each field holds the path of one sample. A key that never appears leaves its
    /// field null, while a key given as "" sets it to the empty string.
    /// </summary>
    class ConfigReader
    {
        public String SAMPLE_0;
        public String SAMPLE_1m;
        public String SAMPLE_1w;
        public String SAMPLE_2m;
        public String SAMPLE_2w;
        public String SAMPLE_3;
        public String SAMPLE_4;
        public String SAMPLE_5;
        public String SAMPLE_6;
        public String SAMPLE_7;
        public String SAMPLE_8;
        public String SAMPLE_9;
        public String SAMPLE_10;
        public String SAMPLE_11;
        public String SAMPLE_12;
        public String SAMPLE_13;
        public String SAMPLE_14;
        public String SAMPLE_15;
        public String SAMPLE_16;
        public String SAMPLE_17;
        public String SAMPLE_18;
        public String SAMPLE_19;
        public String SAMPLE_20;
        public String SAMPLE_30;
        public String SAMPLE_40;
        public String SAMPLE_50;

        public String SAMPLE_rovno;
        public String SAMPLE_chas;
        public String SAMPLE_chasov;
        public String SAMPLE_chasa;
        public String SAMPLE_minut;
        public String SAMPLE_minuta;
        public String SAMPLE_minuty;
        public String SAMPLE_bell;
        public String SAMPLE_minus;

        public String SAMPLE_gradus;
        public String SAMPLE_gradusa;
        public String SAMPLE_gradusov;
        public String SAMPLE_temperatura_out;
        public String SAMPLE_temperatura_in;

        public String SAMPLE_alarm1;
        public String SAMPLE_alarm2;
        public String SAMPLE_alarm3;
        public String SAMPLE_alarm4;
        public String SAMPLE_alarm5;
        public String SAMPLE_alarm6;
        public String SAMPLE_alarm7;
        public String SAMPLE_alarm8;
        public String SAMPLE_alarm9;
        public String SAMPLE_alarm10;
        public String SAMPLE_alarm11;
        public String SAMPLE_alarm12;
        public String SAMPLE_alarm13;
        public String SAMPLE_alarm14;
        public String SAMPLE_alarm15;
        public String SAMPLE_alarm16;

        /// <summary>
        /// The file is opened with File.OpenText, so it is decoded as UTF-8 and disposed by the
        /// using block even when ParseLine throws. A missing file surfaces as the IO exception from
        /// OpenText, not as InvalidOperationException.
        /// </summary>
        public void Load(String path)
        {
            using (System.IO.StreamReader sr = System.IO.File.OpenText(path))
            {
                String line = "";
                while ((line = sr.ReadLine()) != null)
                {
                    // Trimming first means indented comment lines and whitespace-only lines are
                    // handled the same as lines that start in the first column.
                    line = line.Trim();
                    // Lines of zero or one character are skipped without error, so a lone stray
                    // character is ignored rather than reported; any valid assignment such as a=""
                    // is longer anyway.
                    if (line.Length > 1)
                    {
                        // A ';' counts as a comment marker only in the first position; a ';' later
                        // in a line is not special and becomes part of the key or value.
                        if (line[0] != ';')
                        {
                            ParseLine(line);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns one non-comment line into a field assignment. For example, SAMPLE_3 =  "wav\3.wav"
        /// splits into key SAMPLE_3 and the quoted value "wav\3.wav", which is stripped to
        /// wav\3.wav and stored in SAMPLE_3.
        /// </summary>
        private void ParseLine(String line)
        {
            // Splitting on every '=' means a value that itself contains '=' yields three or more
            // parts and is rejected. A line with no '=' yields one part and is rejected as well.
            String[] sp = line.Split('=');
            if(sp.Length != 2)
                throw new InvalidOperationException("String parsing error: invalid string format \"" + line + "\"");
            // Whitespace around key and value is trimmed, so the column padding used in the
            // generated sample file is accepted.
            String key = sp[0].Trim();
            String val = sp[1].Trim();

            // This check runs before the indexing below so that val[val.Length - 1] always has a
            // character to read; an empty value after the '=' fails here.
            if (val.Length < 2)
                throw new InvalidOperationException("String parsing error: the value of the key must be in quotation marks");
            
            // Only the outermost pair of quotes is removed: a value of exactly two quotes becomes
            // the empty string, and quotes inside the value stay. No escape sequences are
            // processed, so backslashes in paths are kept literally.
            if (val[0] == '\"' && val[val.Length - 1] == '\"')
                val = val.Substring(1, val.Length - 2);
            else
                throw new InvalidOperationException("String parsing error: the value of the key must be in quotation marks");

            // Keys match exactly and case-sensitively. A key repeated later in the file overwrites
            // the earlier value, so the last one wins.
            switch (key)
            {
                case "SAMPLE_0":
                    SAMPLE_0 = val;
                    break;
                case "SAMPLE_1m":
                    SAMPLE_1m = val;
                    break;
                case "SAMPLE_1w":
                    SAMPLE_1w = val;
                    break;
                case "SAMPLE_2m":
                    SAMPLE_2m = val;
                    break;
                case "SAMPLE_2w":
                    SAMPLE_2w = val;
                    break;
                case "SAMPLE_3":
                    SAMPLE_3 = val;
                    break;
                case "SAMPLE_4":
                    SAMPLE_4 = val;
                    break;
                case "SAMPLE_5":
                    SAMPLE_5 = val;
                    break;
                case "SAMPLE_6":
                    SAMPLE_6 = val;
                    break;
                case "SAMPLE_7":
                    SAMPLE_7 = val;
                    break;
                case "SAMPLE_8":
                    SAMPLE_8 = val;
                    break;
                case "SAMPLE_9":
                    SAMPLE_9 = val;
                    break;
                case "SAMPLE_10":
                    SAMPLE_10 = val;
                    break;
                case "SAMPLE_11":
                    SAMPLE_11 = val;
                    break;
                case "SAMPLE_12":
                    SAMPLE_12 = val;
                    break;
                case "SAMPLE_13":
                    SAMPLE_13 = val;
                    break;
                case "SAMPLE_14":
                    SAMPLE_14 = val;
                    break;
                case "SAMPLE_15":
                    SAMPLE_15 = val;
                    break;
                case "SAMPLE_16":
                    SAMPLE_16 = val;
                    break;
                case "SAMPLE_17":
                    SAMPLE_17 = val;
                    break;
                case "SAMPLE_18":
                    SAMPLE_18 = val;
                    break;
                case "SAMPLE_19":
                    SAMPLE_19 = val;
                    break;
                case "SAMPLE_20":
                    SAMPLE_20 = val;
                    break;
                case "SAMPLE_30":
                    SAMPLE_30 = val;
                    break;
                case "SAMPLE_40":
                    SAMPLE_40 = val;
                    break;
                case "SAMPLE_50":
                    SAMPLE_50 = val;
                    break;
                case "SAMPLE_rovno":
                    SAMPLE_rovno = val;
                    break;
                case "SAMPLE_chas":
                    SAMPLE_chas = val;
                    break;
                case "SAMPLE_chasov":
                    SAMPLE_chasov = val;
                    break;
                case "SAMPLE_chasa":
                    SAMPLE_chasa = val;
                    break;
                case "SAMPLE_minut":
                    SAMPLE_minut = val;
                    break;
                case "SAMPLE_minuta":
                    SAMPLE_minuta = val;
                    break;
                case "SAMPLE_minuty":
                    SAMPLE_minuty = val;
                    break;
                case "SAMPLE_bell":
                    SAMPLE_bell = val;
                    break;
                case "SAMPLE_minus":
                    SAMPLE_minus = val;
                    break;
                case "SAMPLE_gradus":
                    SAMPLE_gradus = val;
                    break;
                case "SAMPLE_gradusa":
                    SAMPLE_gradusa = val;
                    break;
                case "SAMPLE_gradusov":
                    SAMPLE_gradusov = val;
                    break;
                case "SAMPLE_temperatura_out":
                    SAMPLE_temperatura_out = val;
                    break;
                case "SAMPLE_temperatura_in":
                    SAMPLE_temperatura_in = val;
                    break;
                case "SAMPLE_alarm1":
                    SAMPLE_alarm1 = val;
                    break;
                case "SAMPLE_alarm2":
                    SAMPLE_alarm2 = val;
                    break;
                case "SAMPLE_alarm3":
                    SAMPLE_alarm3 = val;
                    break;
                case "SAMPLE_alarm4":
                    SAMPLE_alarm4 = val;
                    break;
                case "SAMPLE_alarm5":
                    SAMPLE_alarm5 = val;
                    break;
                case "SAMPLE_alarm6":
                    SAMPLE_alarm6 = val;
                    break;
                case "SAMPLE_alarm7":
                    SAMPLE_alarm7 = val;
                    break;
                case "SAMPLE_alarm8":
                    SAMPLE_alarm8 = val;
                    break;
                case "SAMPLE_alarm9":
                    SAMPLE_alarm9 = val;
                    break;
                case "SAMPLE_alarm10":
                    SAMPLE_alarm10 = val;
                    break;
                case "SAMPLE_alarm11":
                    SAMPLE_alarm11 = val;
                    break;
                case "SAMPLE_alarm12":
                    SAMPLE_alarm12 = val;
                    break;
                case "SAMPLE_alarm13":
                    SAMPLE_alarm13 = val;
                    break;
                case "SAMPLE_alarm14":
                    SAMPLE_alarm14 = val;
                    break;
                case "SAMPLE_alarm15":
                    SAMPLE_alarm15 = val;
                    break;
                case "SAMPLE_alarm16":
                    SAMPLE_alarm16 = val;
                    break;
                // Any key outside this list aborts the load, so a typo in a key name stops
                // processing at that line instead of being skipped.
                default:
                    throw new InvalidOperationException("String parsing error: unknown key \"" + key + "\"");
            }
        }
    }
}

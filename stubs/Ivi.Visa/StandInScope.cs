// A plain stand-in for the oscilloscope, since none can be attached here: it records every line
// written to it, stores each setting under its header and answers the queries that
// TeKScopedll4_8 makes.
namespace Ivi.Visa
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public class StandInScope
    {
        internal static readonly Dictionary<string, StandInScope> Attached = new Dictionary<string, StandInScope>();
        internal readonly Queue<string> Replies = new Queue<string>();
        readonly Dictionary<string, string> settings = new Dictionary<string, string>();
        readonly string identity;

        StandInScope(string identity)
        {
            this.identity = identity;
        }

        /// <summary>
        /// Every line written to the instrument, in order, as written.
        /// </summary>
        public List<string> Received { get; } = new List<string>();

        /// <summary>
        /// The readings of each measurement id in the current acquisition.
        /// </summary>
        public Dictionary<string, List<double>> Measurements { get; } = new Dictionary<string, List<double>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// How many tested waveforms break the mask.
        /// </summary>
        public int FailingWaveforms { get; set; }

        /// <summary>
        /// Makes a stand-in answering *IDN? with the identity, attached under the resource name.
        /// </summary>
        public static StandInScope Attach(string resourceName, string identity)
        {
            return Attached[resourceName] = new StandInScope(identity);
        }

        internal void Write(string line)
        {
            Received.Add(line);
            string command = line.Trim();
            int space = command.IndexOf(' ');
            string header = (space < 0 ? command : command.Substring(0, space)).ToUpperInvariant();
            if (header == "*CLS")
            {
                Replies.Clear();
            }
            else if (!header.EndsWith("?"))
            {
                settings[header] = space < 0 ? "" : command.Substring(space + 1).Trim();
            }
            else
            {
                string reply = Answer(header.TrimEnd('?'));
                if (reply != null)
                {
                    Replies.Enqueue(reply + "\n");
                }
            }
        }

        string Answer(string header)
        {
            string[] parts = header.Split(':');
            List<double> values;
            if (header == "*IDN")
            {
                return identity;
            }
            if (header == "*OPC")
            {
                return "1";
            }
            if (parts.Length == 5 && parts[0] == "MEASU" && parts[2] == "RESULTS" && parts[3] == "CURRENTACQ")
            {
                return Measurements.TryGetValue(parts[1], out values) && values.Count > 0 ? Statistic(parts[4], values) : null;
            }
            if (parts.Length == 4 && parts[0] == "MASK" && parts[2] == "TEST" && parts[3] == "STATUS")
            {
                string state = Setting($"MASK:{parts[1]}:TEST:STATE").ToUpperInvariant();
                if (state != "ON" && state != "1")
                {
                    return "OFF";
                }
                double waveforms = Number("MASK:TEST:WAVEFORMS");
                double passed = waveforms - Math.Min(FailingWaveforms, waveforms);
                return passed >= Number($"MASK:{parts[1]}:TEST:THRESHOLD") ? "PASSED" : "FAILED";
            }
            return Setting(header);
        }

        static string Statistic(string name, List<double> values)
        {
            double? value = name == "MEAN" ? values.Average()
                : name == "MAX" || name == "MAXIMUM" ? values.Max()
                : name == "MIN" || name == "MINIMUM" ? values.Min()
                : name == "PK2PK" ? values.Max() - values.Min()
                : (double?)null;
            return value?.ToString(CultureInfo.InvariantCulture);
        }

        string Setting(string header)
        {
            string value;
            return settings.TryGetValue(header, out value) ? value : "0";
        }

        double Number(string header)
        {
            return double.Parse(Setting(header), CultureInfo.InvariantCulture);
        }
    }
}

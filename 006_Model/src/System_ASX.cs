/*
 * Groups handles and capacity values as plain settable properties, with no behaviour beyond
 * construction. The constructor sets hSystem to a zero handle and every list to a new empty list,
 * so callers can add entries straight away without null checks. numberOfAdapters starts at 0, and
 * nothing here keeps it equal to any list's length or keeps the lists the same length as each
 * other; callers fill them.
 */
using System;
using System.Collections.Generic;
using System.Timers;

namespace Model {
	public class System_ASX {
		public System_ASX() {
			hSystem = (IntPtr)0;
			hAdapters = new List<IntPtr>();
			hMixers = new List<IntPtr>();
			hSampleClocks = new List<IntPtr>();
			hAdapter_Indexes = new List<int>();
			hAdapter_Names = new List<string>();
			numberOfAdapters = 0;
			maxInputs = new List<int>();
			maxInputs_LINE_ASI = new List<int>();
			maxInputs_AES_ASI = new List<int>();
			maxInputs_MIC_ASI = new List<int>();
			maxOutputs = new List<int>();
			maxOutputs_Analog = new List<int>();
			maxOutputs_AES = new List<int>();
			maxRecStreams = new List<int>();
			numTuners = new List<int>();
			numPlayers = new List<int>();
			currentSampleRate = new List<int>();
			availableSampleRates = new List<List<int>>();
		}

		public IntPtr hSystem { get; set; }
		public List<IntPtr> hAdapters { get; set; }
		public List<IntPtr> hMixers { get; set; }
		public List<IntPtr> hSampleClocks { get; set; }

		public List<int> hAdapter_Indexes { get; set; }
		public List<string> hAdapter_Names { get; set; }
		public int numberOfAdapters { get; set; }

		public List<int> maxInputs { get; set; }
		public List<int> maxInputs_LINE_ASI { get; set; }
		public List<int> maxInputs_AES_ASI { get; set; }
		public List<int> maxInputs_MIC_ASI { get; set; }
		public List<int> maxOutputs { get; set; }
		public List<int> maxOutputs_Analog { get; set; }
		public List<int> maxOutputs_AES { get; set; }
		public List<int> maxRecStreams { get; set; }
		public List<int> numTuners { get; set; }
		public List<int> numPlayers { get; set; }

		/// <summary>
		/// Nested: each outer entry holds its own list of rates, unlike currentSampleRate, which
		/// holds one value per entry.
		/// </summary>
		public List<List<int>> availableSampleRates { get; set; }
		public List<int> currentSampleRate { get; set; }
	}
}

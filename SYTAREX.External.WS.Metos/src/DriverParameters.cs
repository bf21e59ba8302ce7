/*
 * Holds a flat set of configuration values: station and login strings, an API switch with a key
 * pair, a sample delay, and pairs of integer settings for nine numbered channels and rain. Every
 * property just reads or writes its own backing field, with no checks, conversions or links
 * between properties, so other code decides how the values combine. TextParameters is the only
 * derived member.
 */
namespace SYTAREX.External.WS.Metos
{
	public class DriverParameters
	{
		/// <summary>
		/// These four strings start as string.Empty, so reading them before assignment gives an
		/// empty string rather than null, though a setter can still store null.
		/// </summary>
		private string stationID = string.Empty;
		private string preview = string.Empty;
		private string userName = string.Empty;
		private string password = string.Empty;
		private bool useNewAPI;
		/// <summary>
		/// Unlike the strings above, the two keys have no initializer and stay null until set.
		/// </summary>
		private string publicKey;
		private string privateKey;
		/// <summary>
		/// Like every int field here, this is 0 until assigned, and no unit or range is enforced.
		/// </summary>
		private int delayBetweenSamples;

		/// <summary>
		/// Each channel number from 1 to 9, and rain, gets two independent ints: an AI_ value and a
		/// plain one, with nothing tying a pair together.
		/// </summary>
		private int aiCh1;
		private int ch1;
		private int aiCh2;
		private int ch2;
		private int aiCh3;
		private int ch3;
		private int aiCh4;
		private int ch4;
		private int aiCh5;
		private int ch5;
		private int aiCh6;
		private int ch6;
		private int aiCh7;
		private int ch7;
		private int aiCh8;
		private int ch8;
		private int aiCh9;
		private int ch9;
		private int aiRain;
		private int rain;

		/// <summary>
		/// Formats StationID alone, so with the default it yields an empty string; if StationID was
		/// set to null, the ToString call throws NullReferenceException before formatting.
		/// </summary>
		public string TextParameters => string.Format("{0}", StationID.ToString());

		/// <summary>
		/// Address of the cloud API that UseNewAPI reads (the GET paths go below its /v1). Empty
		/// means the vendor's own address.
		/// </summary>
		private string serverAddress = string.Empty;

		/// <summary>
		/// Like each property below, this passes straight through to its field, and the setter
		/// stores null or any string unchanged.
		/// </summary>
		public string ServerAddress
		{
			get
			{
				return this.serverAddress;
			}

			set
			{
				this.serverAddress = value;
			}
		}

		public bool UseNewAPI
		{
			get
			{
				return this.useNewAPI;
			}

			set
			{
				this.useNewAPI = value;
			}
		}

		public string PublicKey
		{
			get
			{
				return this.publicKey;
			}

			set
			{
				this.publicKey = value;
			}
		}

		public string PrivateKey
		{
			get
			{
				return this.privateKey;
			}

			set
			{
				this.privateKey = value;
			}
		}

		public string StationID
		{
			get
			{
				return this.stationID;
			}

			set
			{
				this.stationID = value;
			}
		}

		public string Preview
		{
			get
			{
				return this.preview;
			}

			set
			{
				this.preview = value;
			}
		}

		public string UserName
		{
			get
			{
				return this.userName;
			}

			set
			{
				this.userName = value;
			}
		}

		public string Password
		{
			get
			{
				return this.password;
			}

			set
			{
				this.password = value;
			}
		}

		/// <summary>
		/// Stored as given, so zero or negative values are not rejected here.
		/// </summary>
		public int DelayBetweenSamples
		{
			get
			{
				return this.delayBetweenSamples;
			}

			set
			{
				this.delayBetweenSamples = value;
			}
		}

		public int AI_CH1
		{
			get
			{
				return this.aiCh1;
			}

			set
			{
				this.aiCh1 = value;
			}
		}

		public int CH1
		{
			get
			{
				return this.ch1;
			}

			set
			{
				this.ch1 = value;
			}
		}

		public int AI_CH2
		{
			get
			{
				return this.aiCh2;
			}

			set
			{
				this.aiCh2 = value;
			}
		}

		public int CH2
		{
			get
			{
				return this.ch2;
			}

			set
			{
				this.ch2 = value;
			}
		}

		public int AI_CH3
		{
			get
			{
				return this.aiCh3;
			}

			set
			{
				this.aiCh3 = value;
			}
		}

		public int CH3
		{
			get
			{
				return this.ch3;
			}

			set
			{
				this.ch3 = value;
			}
		}

		public int AI_CH4
		{
			get
			{
				return this.aiCh4;
			}

			set
			{
				this.aiCh4 = value;
			}
		}

		public int CH4
		{
			get
			{
				return this.ch4;
			}

			set
			{
				this.ch4 = value;
			}
		}

		public int AI_CH5
		{
			get
			{
				return this.aiCh5;
			}

			set
			{
				this.aiCh5 = value;
			}
		}

		public int CH5
		{
			get
			{
				return this.ch5;
			}

			set
			{
				this.ch5 = value;
			}
		}

		public int AI_CH6
		{
			get
			{
				return this.aiCh6;
			}

			set
			{
				this.aiCh6 = value;
			}
		}

		public int CH6
		{
			get
			{
				return this.ch6;
			}

			set
			{
				this.ch6 = value;
			}
		}

		public int AI_CH7
		{
			get
			{
				return this.aiCh7;
			}

			set
			{
				this.aiCh7 = value;
			}
		}

		public int CH7
		{
			get
			{
				return this.ch7;
			}

			set
			{
				this.ch7 = value;
			}
		}

		public int AI_CH8
		{
			get
			{
				return this.aiCh8;
			}

			set
			{
				this.aiCh8 = value;
			}
		}

		public int CH8
		{
			get
			{
				return this.ch8;
			}

			set
			{
				this.ch8 = value;
			}
		}

		public int AI_CH9
		{
			get
			{
				return this.aiCh9;
			}

			set
			{
				this.aiCh9 = value;
			}
		}

		public int CH9
		{
			get
			{
				return this.ch9;
			}

			set
			{
				this.ch9 = value;
			}
		}

		/// <summary>
		/// The rain pair follows the same AI_ and plain pattern as the nine channels and also
		/// defaults to 0.
		/// </summary>
		public int AI_Rain
		{
			get
			{
				return this.aiRain;
			}

			set
			{
				this.aiRain = value;
			}
		}

		public int Rain
		{
			get
			{
				return this.rain;
			}

			set
			{
				this.rain = value;
			}
		}
	}
}

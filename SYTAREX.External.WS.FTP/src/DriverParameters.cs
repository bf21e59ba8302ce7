/*
 * Holds the settings one driver instance reads, as a mutable bag of public properties backed by
 * private fields, with no validation or cross-field checks in any setter. Connection-style strings
 * default to empty, except Folder, which starts as "/". The integer settings, including twelve
 * AI_CHn/CHn pairs plus DateField and FirstDataRow, start at 0 until a caller assigns them.
 * TextParameters is the only computed member, and it is rebuilt from FileName on each read, so
 * callers should set FileName before reading it.
 */
using System;

namespace SYTAREX.External.WS.FTP
{
    public class DriverParameters
    {
        /// <summary>
        /// Starts as an empty string rather than null, but the setter stores whatever it is given,
        /// so assigning null makes the getter return null.
        /// </summary>
        private string serverAddress = String.Empty;

        /// <summary>
        /// Server IP address 
        /// </summary>
        public string ServerAddress
        {
            get { return serverAddress; }
            set { serverAddress = value; }
        }

        /// <summary>
        /// Unlike the other strings, this defaults to the root path "/", so an unset Folder still
        /// names a location instead of being empty.
        /// </summary>
        private String folder ="/";
        /// <summary>
        /// Folder to search
        /// </summary>
        public String Folder
        {
            get { return folder; }
            set { folder = value; }
        }


        /// <summary>
        /// Read by TextParameters, so changing it also changes that summary text on its next read.
        /// </summary>
        private string fileName = String.Empty;
        /// <summary>
        /// File name, including exentension.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Defaults to empty; no other member in this class reads or derives anything from it.
        /// </summary>
        private string preview = String.Empty;
        public string Preview
        {
            get { return preview; }
            set { preview = value; }
        }

        private string userName = String.Empty;
        /// <summary>
        /// UserName
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        private string password = String.Empty;
        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// Plain int with a default of 0; negative or very large values are stored unchanged
        /// because the setter does no range check.
        /// </summary>
        private int delayBetweenSamples = 0;
        /// <summary>
        /// delayBetweenSamples
        /// </summary>
        public int DelayBetweenSamples
        {
            get { return delayBetweenSamples; }
            set { delayBetweenSamples = value; }
        }

       
        /// <summary>
        /// Texto resumindo todos os parametros para serem lidos
        /// </summary>
        public string TextParameters
        {
            // Formatted fresh on every get, and only FileName is included. For example, FileName
            // "a.csv" gives "F:a.csv", and the default empty FileName gives "F:". String.Format
            // also renders a null argument as empty, so a null FileName gives "F:" too.
            get { return String.Format("F:{0}", this.FileName); }
        }

        /// <summary>
        /// Each AI_CHn and CHn field, for n from 1 to 12, has no initializer and so starts at 0;
        /// every pair follows the same plain get/set pattern with no link between its two values.
        /// </summary>
        private int aiCh1;
        public int AI_CH1
        {
            get { return aiCh1; }
            set { aiCh1 = value; }
        }

        private int ch1;
        public int CH1
        {
            get { return ch1; }
            set { ch1 = value; }
        }

        private int aiCh2;
        public int AI_CH2
        {
            get { return aiCh2; }
            set { aiCh2 = value; }
        }

        private int ch2;
         public int CH2
        {
            get { return ch2; }
            set { ch2 = value; }
        }

        private int aiCh3;
        public int AI_CH3
        {
            get { return aiCh3; }
            set { aiCh3 = value; }
        }

        private int ch3;
        public int CH3
        {
            get { return ch3; }
            set { ch3 = value; }
        }

        private int aiCh4;
        public int AI_CH4
        {
            get { return aiCh4; }
            set { aiCh4 = value; }
        }

        private int ch4;
        public int CH4
        {
            get { return ch4; }
            set { ch4 = value; }
        }

        private int aiCh5;
        public int AI_CH5
        {
            get { return aiCh5; }
            set { aiCh5 = value; }
        }

        private int ch5;
        public int CH5
        {
            get { return ch5; }
            set { ch5 = value; }
        }

        private int aiCh6;
        public int AI_CH6
        {
            get { return aiCh6; }
            set { aiCh6 = value; }
        }

        private int ch6;
        public int CH6
        {
            get { return ch6; }
            set { ch6 = value; }
        }

        private int aiCh7;
        public int AI_CH7
        {
            get { return aiCh7; }
            set { aiCh7 = value; }
        }

        private int ch7;
        public int CH7
        {
            get { return ch7; }
            set { ch7 = value; }
        }

        private int aiCh8;
        public int AI_CH8
        {
            get { return aiCh8; }
            set { aiCh8 = value; }
        }

        private int ch8;
        public int CH8
        {
            get { return ch8; }
            set { ch8 = value; }
        }

        private int aiCh9;
        public int AI_CH9
        {
            get { return aiCh9; }
            set { aiCh9 = value; }
        }

        private int ch9;
        public int CH9
        {
            get { return ch9; }
            set { ch9 = value; }
        }

        private int aiCh10;
        public int AI_CH10
        {
            get { return aiCh10; }
            set { aiCh10 = value; }
        }

        private int ch10;
        public int CH10
        {
            get { return ch10; }
            set { ch10 = value; }
        }

        private int aiCh11;
        public int AI_CH11
        {
            get { return aiCh11; }
            set { aiCh11 = value; }
        }

        private int ch11;
        public int CH11
        {
            get { return ch11; }
            set { ch11 = value; }
        }

        private int aiCh12;
        public int AI_CH12
        {
            get { return aiCh12; }
            set { aiCh12 = value; }
        }

        private int ch12;
        public int CH12
        {
            get { return ch12; }
            set { ch12 = value; }
        }

        /// <summary>
        /// Defaults to 0 like the channel fields, and any int is accepted without checks.
        /// </summary>
        private int dateField;
        public int DateField
        {
            get { return dateField; }
            set { dateField = value; }
        }

        /// <summary>
        /// Defaults to 0 when never set; the setter stores any int, negative values included.
        /// </summary>
        private int firstDataRow;
        public int FirstDataRow
        {
            get { return firstDataRow; }
            set { firstDataRow = value; }
        }

    }
}

/*
 * Translates between three forms of a sensor maker: a numeric maker code, a display name and a
 * zero-based position. ManufacturerName turns a code into text. EncodeManufacturer turns a
 * position into a code, and ManufacturerCodeToId turns a code back into a position. The last two
 * are exact inverses for positions 0 to 98 and 100. All three are fixed switch tables that share
 * no state, and they list the same set of codes. Adding, removing or moving an entry therefore
 * means editing all three switches together, or names and round trips fall out of step.
 */
using System.Collections.Generic;
using Core.Services.Interfaces;

namespace Core.Services
{
    public class ManufacturerService : IManufacturerService
    {
        private static ManufacturerService _instance;

        private Dictionary<int, string> _manufacturers;

        /// <summary>
        /// Created on first read and reused afterwards. The shown methods use no instance state, so
        /// instances from the public constructor give the same results.
        /// </summary>
        public static ManufacturerService Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ManufacturerService();
                }
                return _instance;
            }
        }
        public ManufacturerService()
        {
        }

        /// <summary>
        /// Maps a maker code to its display name with one case per code. Codes without a case fall
        /// to the default text "UNSUPPORTED": 72, 1102, anything between the runs, 0 and negatives.
        /// So EncodeManufacturer(99), which returns 0, shows as unsupported.
        /// </summary>
        public string ManufacturerName(int id)
        {
            var man = "";
            switch (id)
            {
                // Codes 17 to 71 run without gaps, and their position from ManufacturerCodeToId is
                // the code minus 17. For example, code 17 is position 0 and code 71 is position
                // 54.
                case 17:
                    man = "Bruel & Kjael";
                    break;
                case 18:
                    man = "The Modal Shop, Inc.";
                    break;
                case 19:
                    man = "Kistler Instrument Corporation";
                    break;
                case 20:
                    man = "Macro Sensors";
                    break;
                case 21:
                    man = "Wilcoxon Researh";
                    break;
                case 22:
                    man = "Endevco Corporation";
                    break;
                case 23:
                    man = "PCB Piezotronics, Inc.";
                    break;
                case 24:
                    man = "G.R.A.S. Sound & Vibration";
                    break;
                case 25:
                    man = "Larson Davis";
                    break;
                case 26:
                    man = "Key Transducers, Inc.";
                    break;
                case 27:
                    man = "Oceana Sensor Technologies";
                    break;
                case 28:
                    man = "Entec IRD";
                    break;
                case 29:
                    man = "Scitefair International, Inc.";
                    break;
                // Round trip example: EncodeManufacturer(13) returns 30, ManufacturerCodeToId(30)
                // returns 13, and this case gives the name for both ends.
                case 30:
                    man = "National Instruments";
                    break;
                case 31:
                    man = "HBM";
                    break;
                case 32:
                    man = "TEAC";
                    break;
                case 33:
                    man = "Rion CO.";
                    break;
                case 34:
                    man = "Esensors";
                    break;
                case 35:
                    man = "Dytran Instruments";
                    break;
                case 36:
                    man = "SincoTec";
                    break;
                case 37:
                    man = "Lebow";
                    break;
                case 38:
                    man = "Celesco";
                    break;
                case 39:
                    man = "Weed Instrument";
                    break;
                // Code 40 is position 23 (40 - 17), and EncodeManufacturer(23) returns 40 again.
                case 40:
                    man = "SensoTec";
                    break;
                case 41:
                    man = "Watlow";
                    break;
                case 42:
                    man = "Transducer Techniques";
                    break;
                case 43:
                    man = "Measurement Specialties";
                    break;
                case 44:
                    man = "Fuji Ceramics";
                    break;
                case 45:
                    man = "Telemonitor";
                    break;
                case 46:
                    man = "Lion precision";
                    break;
                case 47:
                    man = "LEM";
                    break;
                case 48:
                    man = "RDP Electronics";
                    break;
                case 49:
                    man = "Sensorex";
                    break;
                case 50:
                    man = "Waycon";
                    break;
                case 51:
                    man = "AVL List GmbH";
                    break;
                case 52:
                    man = "Pressure System";
                    break;
                case 53:
                    man = "ONO SOKKI";
                    break;
                case 54:
                    man = "imc MeBsysteme GmbH";
                    break;
                case 55:
                    man = "Futek Advanced Sensor Technology, Inc.";
                    break;
                case 56:
                    man = "Knick Elektronische Messgeraete GmbH Co. KG";
                    break;
                case 57:
                    man = "Lorenz Messtechnik GmbH";
                    break;
                case 58:
                    man = "Kyowa Electronic Instruments Co., Ltd";
                    break;
                case 59:
                    man = "Interface, Inc.";
                    break;
                case 60:
                    man = "Sherborne Sensor Limited";
                    break;
                case 61:
                    man = "Metra Mess-und Frequenztechnik Radebeul";
                    break;
                // Code 62 is position 45, still inside the first run where the offset is 17.
                case 62:
                    man = "Ametek Denmark A/S";
                    break;
                case 63:
                    man = "Mettler-Toledo GmbH Process Analytics";
                    break;
                case 64:
                    man = "MTS System Corp.";
                    break;
                case 65:
                    man = "Viatran Corporation";
                    break;
                case 66:
                    man = "Sinocera Piezotronics, Inc.";
                    break;
                case 67:
                    man = "MSC Automotive Ltd.";
                    break;
                case 68:
                    man = "VIP Sensors";
                    break;
                case 69:
                    man = "Sensy SA";
                    break;
                case 70:
                    man = "Druck Ltd.";
                    break;
                case 71:
                    man = "Tokyo Sokki Kenkyujo Co., Ltd";
                    break;
                // There is no case for 72, so code 72 gets the default text. From here up to 108
                // the position is the code minus 18; for example, code 73 is position 55.
                case 73:
                    man = "Connection Technology Center";
                    break;
                case 74:
                    man = "BSWA Technology Co., Ltd";
                    break;
                case 75:
                    man = "Sensordata Technologies, Inc.";
                    break;
                case 76:
                    man = "The Pinax Group, Inc.";
                    break;
                case 77:
                    man = "Kulite Semiconductor Product Inc";
                    break;
                case 78:
                    man = "Showa Measuring Instruments Co., Ltd";
                    break;
                case 79:
                    man = "CEA";
                    break;
                case 80:
                    man = "Microtech Gefell GmbH";
                    break;
                case 81:
                    man = "Aikoh Engineering";
                    break;
                case 82:
                    man = "Studio Technologies, Inc.";
                    break;
                case 83:
                    man = "Dewetron Ges m.b.H";
                    break;
                case 84:
                    man = "Natec Sensors GmbH";
                    break;
                case 85:
                    man = "Adcon Telemetry GmbH";
                    break;
                case 86:
                    man = "LCM Systems Ltd";
                    break;
                case 87:
                    man = "SVATEK Sp. z.o.o.";
                    break;
                case 88:
                    man = "Streamline Automation, LLC";
                    break;
                case 89:
                    man = "NTI AG";
                    break;
                // Code 90 is position 72 (90 - 18), the position that would otherwise fall on the
                // skipped code.
                case 90:
                    man = "Ridgetop Group Inc.";
                    break;
                case 91:
                    man = "Fenda Technology Ltd.";
                    break;
                case 92:
                    man = "A.S.T. Agewandte System Technik GmbH";
                    break;
                case 93:
                    man = "Monitran";
                    break;
                case 94:
                    man = "Test GbmH";
                    break;
                case 95:
                    man = "ACO, Co., Ltd";
                    break;
                case 96:
                    man = "B&W Sensing Technologies";
                    break;
                case 97:
                    man = "ETH-messtechnik gmbh";
                    break;
                case 98:
                    man = "Proctor & Chester Measurements Ltd";
                    break;
                case 99:
                    man = "HEAD acoustics GmbH";
                    break;
                // Code 100 is position 82, and EncodeManufacturer(82) returns 100. Position 100,
                // by contrast, encodes to 16371, not to code 100.
                case 100:
                    man = "LLC GlobalTest";
                    break;
                case 101:
                    man = "L.S. Starrett Company";
                    break;
                case 102:
                    man = "Delta Metrics";
                    break;
                case 103:
                    man = "YMC Piezotronics, Inc.";
                    break;
                case 104:
                    man = "Sentek Dynamics";
                    break;
                case 105:
                    man = "IPETRONIK GmbH & Co.KG";
                    break;
                case 106:
                    man = "Dewesoft d.o.o.";
                    break;
                case 107:
                    man = "Tovey Engineering Inc";
                    break;
                case 108:
                    man = "Ashcroft Inc";
                    break;
                // After 108 the codes jump to 1097, so codes 109 to 1096 get the default text.
                // Codes 1097 to 1101 are positions 91 to 95 (code minus 1006).
                case 1097:
                    man = "ETAS";
                    break;
                case 1098:
                    man = "Baker-Calling, Inc";
                    break;
                case 1099:
                    man = "ME-Messsysteme GmbH";
                    break;
                case 1100:
                    man = "Nakamura Mfg.Co., Ltd";
                    break;
                case 1101:
                    man = "yurbuds Sport Earphones";
                    break;
                // There is no case for 1102. Codes 1103 to 1105 are positions 96 to 98 (code minus
                // 1007).
                case 1103:
                    man = "LMS";
                    break;
                case 1104:
                    man = "UNIPULSE Corporation";
                    break;
                case 1105:
                    man = "EnvyLogic Co., Ltd";
                    break;
                // This code stands apart from the runs and pairs with position 100 in the other
                // two tables.
                case 16371:
                    man = "Special Template";
                    break;
                // Any other code lands here, including 0, which EncodeManufacturer returns for
                // unmapped positions.
                default:
                    man = "UNSUPPORTED";
                    break;
            }
            return man;
        }


        /// <summary>
        /// Turns a zero-based position into a maker code, the reverse of ManufacturerCodeToId for
        /// positions 0 to 98 and 100. Position 99, negatives and anything above 100 have no case
        /// and return 0. ManufacturerName shows 0 as unsupported, and ManufacturerCodeToId maps it
        /// to 100.
        /// </summary>
        public int  EncodeManufacturer(int id)
        {
            int mId = 0;
            switch (id)
            {
                // Positions 0 to 54 add 17: position 0 gives 17, and position 54 gives 71.
                case 0:
                    mId = 17;
                    break;
                case 1:
                    mId = 18;
                    break;
                case 2:
                    mId = 19;
                    break;
                case 3:
                    mId = 20;
                    break;
                case 4:
                    mId = 21;
                    break;
                case 5:
                    mId = 22;
                    break;
                case 6:
                    mId = 23;
                    break;
                case 7:
                    mId = 24;
                    break;
                case 8:
                    mId = 25;
                    break;
                case 9:
                    mId = 26;
                    break;
                case 10:
                    mId = 27;
                    break;
                case 11:
                    mId = 28;
                    break;
                case 12:
                    mId = 29;
                    break;
                case 13:
                    mId = 30;
                    break;
                case 14:
                    mId = 31;
                    break;
                case 15:
                    mId = 32;
                    break;
                case 16:
                    mId = 33;
                    break;
                case 17:
                    mId = 34;
                    break;
                case 18:
                    mId = 35;
                    break;
                case 19:
                    mId = 36;
                    break;
                // Example: position 20 gives 37, and ManufacturerCodeToId(37) gives 20 back.
                case 20:
                    mId = 37;
                    break;
                case 21:
                    mId = 38;
                    break;
                case 22:
                    mId = 39;
                    break;
                case 23:
                    mId = 40;
                    break;
                case 24:
                    mId = 41;
                    break;
                case 25:
                    mId = 42;
                    break;
                case 26:
                    mId = 43;
                    break;
                case 27:
                    mId = 44;
                    break;
                case 28:
                    mId = 45;
                    break;
                case 29:
                    mId = 46;
                    break;
                // Position 30 gives 47 (30 + 17).
                case 30:
                    mId = 47;
                    break;
                case 31:
                    mId = 48;
                    break;
                case 32:
                    mId = 49;
                    break;
                case 33:
                    mId = 50;
                    break;
                case 34:
                    mId = 51;
                    break;
                case 35:
                    mId = 52;
                    break;
                case 36:
                    mId = 53;
                    break;
                case 37:
                    mId = 54;
                    break;
                case 38:
                    mId = 55;
                    break;
                case 39:
                    mId = 56;
                    break;
                case 40:
                    mId = 57;
                    break;
                case 41:
                    mId = 58;
                    break;
                case 42:
                    mId = 59;
                    break;
                case 43:
                    mId = 60;
                    break;
                case 44:
                    mId = 61;
                    break;
                case 45:
                    mId = 62;
                    break;
                case 46:
                    mId = 63;
                    break;
                case 47:
                    mId = 64;
                    break;
                case 48:
                    mId = 65;
                    break;
                case 49:
                    mId = 66;
                    break;
                case 50:
                    mId = 67;
                    break;
                case 51:
                    mId = 68;
                    break;
                case 52:
                    mId = 69;
                    break;
                case 53:
                    mId = 70;
                    break;
                case 54:
                    mId = 71;
                    break;
                // From position 55 the offset becomes 18, because code 72 is skipped: 55 gives 73
                // and 90 gives 108.
                case 55:
                    mId = 73;
                    break;
                case 56:
                    mId = 74;
                    break;
                case 57:
                    mId = 75;
                    break;
                case 58:
                    mId = 76;
                    break;
                case 59:
                    mId = 77;
                    break;
                case 60:
                    mId = 78;
                    break;
                case 61:
                    mId = 79;
                    break;
                case 62:
                    mId = 80;
                    break;
                case 63:
                    mId = 81;
                    break;
                case 64:
                    mId = 82;
                    break;
                case 65:
                    mId = 83;
                    break;
                case 66:
                    mId = 84;
                    break;
                case 67:
                    mId = 85;
                    break;
                case 68:
                    mId = 86;
                    break;
                case 69:
                    mId = 87;
                    break;
                // Position 70 gives 88 (70 + 18), and ManufacturerCodeToId(88) returns 70.
                case 70:
                    mId = 88;
                    break;
                case 71:
                    mId = 89;
                    break;
                case 72:
                    mId = 90;
                    break;
                case 73:
                    mId = 91;
                    break;
                case 74:
                    mId = 92;
                    break;
                case 75:
                    mId = 93;
                    break;
                case 76:
                    mId = 94;
                    break;
                case 77:
                    mId = 95;
                    break;
                case 78:
                    mId = 96;
                    break;
                case 79:
                    mId = 97;
                    break;
                // Position 80 gives 98, still inside the run with offset 18.
                case 80:
                    mId = 98;
                    break;
                case 81:
                    mId = 99;
                    break;
                case 82:
                    mId = 100;
                    break;
                case 83:
                    mId = 101;
                    break;
                case 84:
                    mId = 102;
                    break;
                case 85:
                    mId = 103;
                    break;
                case 86:
                    mId = 104;
                    break;
                case 87:
                    mId = 105;
                    break;
                case 88:
                    mId = 106;
                    break;
                case 89:
                    mId = 107;
                    break;
                case 90:
                    mId = 108;
                    break;
                // Positions 91 to 95 add 1006 to give 1097 to 1101; for example, 93 gives 1099.
                case 91:
                    mId = 1097;
                    break;
                case 92:
                    mId = 1098;
                    break;
                case 93:
                    mId = 1099;
                    break;
                case 94:
                    mId = 1100;
                    break;
                case 95:
                    mId = 1101;
                    break;
                // Because code 1102 is skipped, positions 96 to 98 add 1007: 96 gives 1103 and 98
                // gives 1105.
                case 96:
                    mId = 1103;
                    break;
                case 97:
                    mId = 1104;
                    break;
                case 98:
                    mId = 1105;
                    break;
                // Position 99 has no case and falls through to 0, while position 100 gives 16371.
                case 100:
                    mId = 16371;
                    break;
            }
            return mId;
        }


        /// <summary>
        /// Turns a maker code into its zero-based position, the reverse of EncodeManufacturer. A
        /// result of 100 comes both from 16371 and from any code without a case. For example, 73
        /// gives 55, while 72 gives 100.
        /// </summary>
        public int ManufacturerCodeToId(int id)
        {
            // The starting 99 is always overwritten, since every code hits either a case or the
            // default.
            int mId = 99;
            switch (id)
            {
                // Codes 17 to 71 subtract 17: 17 gives 0 and 71 gives 54.
                case 17:
                    mId = 0;
                    break;
                case 18:
                    mId = 1;
                    break;
                case 19:
                    mId = 2;
                    break;
                case 20:
                    mId = 3;
                    break;
                case 21:
                    mId = 4;
                    break;
                case 22:
                    mId = 5;
                    break;
                case 23:
                    mId = 6;
                    break;
                case 24:
                    mId = 7;
                    break;
                case 25:
                    mId = 8;
                    break;
                case 26:
                    mId = 9;
                    break;
                case 27:
                    mId = 10;
                    break;
                case 28:
                    mId = 11;
                    break;
                case 29:
                    mId = 12;
                    break;
                case 30:
                    mId = 13;
                    break;
                case 31:
                    mId = 14;
                    break;
                case 32:
                    mId = 15;
                    break;
                case 33:
                    mId = 16;
                    break;
                case 34:
                    mId = 17;
                    break;
                case 35:
                    mId = 18;
                    break;
                case 36:
                    mId = 19;
                    break;
                case 37:
                    mId = 20;
                    break;
                case 38:
                    mId = 21;
                    break;
                case 39:
                    mId = 22;
                    break;
                case 40:
                    mId = 23;
                    break;
                case 41:
                    mId = 24;
                    break;
                case 42:
                    mId = 25;
                    break;
                case 43:
                    mId = 26;
                    break;
                case 44:
                    mId = 27;
                    break;
                case 45:
                    mId = 28;
                    break;
                case 46:
                    mId = 29;
                    break;
                case 47:
                    mId = 30;
                    break;
                case 48:
                    mId = 31;
                    break;
                case 49:
                    mId = 32;
                    break;
                // Code 50 gives 33 (50 - 17), and EncodeManufacturer(33) returns 50.
                case 50:
                    mId = 33;
                    break;
                case 51:
                    mId = 34;
                    break;
                case 52:
                    mId = 35;
                    break;
                case 53:
                    mId = 36;
                    break;
                case 54:
                    mId = 37;
                    break;
                case 55:
                    mId = 38;
                    break;
                case 56:
                    mId = 39;
                    break;
                case 57:
                    mId = 40;
                    break;
                case 58:
                    mId = 41;
                    break;
                case 59:
                    mId = 42;
                    break;
                case 60:
                    mId = 43;
                    break;
                case 61:
                    mId = 44;
                    break;
                case 62:
                    mId = 45;
                    break;
                case 63:
                    mId = 46;
                    break;
                case 64:
                    mId = 47;
                    break;
                case 65:
                    mId = 48;
                    break;
                case 66:
                    mId = 49;
                    break;
                case 67:
                    mId = 50;
                    break;
                case 68:
                    mId = 51;
                    break;
                case 69:
                    mId = 52;
                    break;
                case 70:
                    mId = 53;
                    break;
                case 71:
                    mId = 54;
                    break;
                // Code 72 has no case and falls to the default. Codes 73 to 108 subtract 18; for
                // example, 73 gives 55.
                case 73:
                    mId = 55;
                    break;
                case 74:
                    mId = 56;
                    break;
                case 75:
                    mId = 57;
                    break;
                case 76:
                    mId = 58;
                    break;
                case 77:
                    mId = 59;
                    break;
                case 78:
                    mId = 60;
                    break;
                case 79:
                    mId = 61;
                    break;
                case 80:
                    mId = 62;
                    break;
                case 81:
                    mId = 63;
                    break;
                case 82:
                    mId = 64;
                    break;
                case 83:
                    mId = 65;
                    break;
                case 84:
                    mId = 66;
                    break;
                case 85:
                    mId = 67;
                    break;
                case 86:
                    mId = 68;
                    break;
                case 87:
                    mId = 69;
                    break;
                case 88:
                    mId = 70;
                    break;
                case 89:
                    mId = 71;
                    break;
                case 90:
                    mId = 72;
                    break;
                case 91:
                    mId = 73;
                    break;
                case 92:
                    mId = 74;
                    break;
                case 93:
                    mId = 75;
                    break;
                case 94:
                    mId = 76;
                    break;
                case 95:
                    mId = 77;
                    break;
                case 96:
                    mId = 78;
                    break;
                case 97:
                    mId = 79;
                    break;
                case 98:
                    mId = 80;
                    break;
                case 99:
                    mId = 81;
                    break;
                // Code 100 gives 82 (100 - 18); it is not position 100, which belongs to 16371.
                case 100:
                    mId = 82;
                    break;
                case 101:
                    mId = 83;
                    break;
                case 102:
                    mId = 84;
                    break;
                case 103:
                    mId = 85;
                    break;
                case 104:
                    mId = 86;
                    break;
                case 105:
                    mId = 87;
                    break;
                case 106:
                    mId = 88;
                    break;
                case 107:
                    mId = 89;
                    break;
                case 108:
                    mId = 90;
                    break;
                // Codes 1097 to 1101 subtract 1006 to give 91 to 95; 1102 has no case.
                case 1097:
                    mId = 91;
                    break;
                case 1098:
                    mId = 92;
                    break;
                case 1099:
                    mId = 93;
                    break;
                case 1100:
                    mId = 94;
                    break;
                case 1101:
                    mId = 95;
                    break;
                // Codes 1103 to 1105 subtract 1007 to give 96 to 98, so position 99 is never
                // produced.
                case 1103:
                    mId = 96;
                    break;
                case 1104:
                    mId = 97;
                    break;
                case 1105:
                    mId = 98;
                    break;
                // 16371 maps to 100, the same result as the default branch below.
                case 16371:
                    mId = 100;
                    break;
                // Every other code returns 100, including 0, negatives and codes between the runs.
                default:
                    mId = 100;
                    break;
            }
            return mId;
        }
    }
}

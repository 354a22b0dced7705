/*
 * Converts between user-facing values and compact numeric encodings. Characters become 5-bit codes
 * packed into ints, element counts become resistances by linear or geometric steps, dates become
 * day offsets from 1 January 1998, and small integers become descriptive strings. Encoders and
 * decoders come in pairs that share one 32-symbol table, so a code written by one decodes with its
 * partner. ComputeValue, ComputeSingle and FillData treat GlobalData.Data as one bit per byte,
 * with the least significant bit at the lower index "stop", so GlobalData.Initialize must have run
 * first.
 */
using System;
using System.Linq;

namespace Core.Common
{
	public static class Utilities
	{
		/// <summary>
		/// Encodes Charachters to 5-bit form
		/// </summary>
		/// <param name="word">Single character string</param>
		/// <returns>integer value of five bits that represent charachter</returns>
		public static int EncodeVersionLetter(string word)
		{
			int _encodedChar = 0;

			// Upper-casing lets "k" encode like "K" (0x0b). Only the first character is read, so
			// an empty string throws IndexOutOfRangeException. Characters outside the table fall
			// to the default case and get 0, the same code as a space, so they decode back as " ".
			char[] Letter = word.ToUpper().ToCharArray();
			switch (Letter[0])
			{
				case ' ':
					_encodedChar = 0x00;
					break;
				case 'A': _encodedChar = 0x01;
					break;
				case 'B':
					_encodedChar = 0x02;
					break;
				case 'C':
					_encodedChar = 0x03;
					break;
				case 'D':
					_encodedChar = 0x04;
					break;
				case 'E':
					_encodedChar = 0x05;
					break;
				case 'F':
					_encodedChar = 0x06;
					break;
				case 'G':
					_encodedChar = 0x07;
					break;
				case 'H':
					_encodedChar = 0x08;
					break;
				case 'I':
					_encodedChar = 0x09;
					break;
				case 'J':
					_encodedChar = 0x0a;
					break;
				case 'K':
					_encodedChar = 0x0b;
					break;
				case 'L':
					_encodedChar = 0x0c;
					break;
				case 'M':
					_encodedChar = 0x0d;
					break;
				case 'N':
					_encodedChar = 0x0e;
					break;
				case 'O':
					_encodedChar = 0x0f;
					break;
				case 'P':
					_encodedChar = 0x10;
					break;
				case 'Q':
					_encodedChar = 0x11;
					break;
				case 'R':
					_encodedChar = 0x12;
					break;
				case 'S':
					_encodedChar = 0x13;
					break;
				case 'T':
					_encodedChar = 0x14;
					break;
				case 'U':
					_encodedChar = 0x15;
					break;
				case 'V':
					_encodedChar = 0x16;
					break;
				case 'W':
					_encodedChar = 0x17;
					break;
				case 'X':
					_encodedChar = 0x18;
					break;
				case 'Y':
					_encodedChar = 0x19;
					break;
				case 'Z':
					_encodedChar = 0x1a;
					break;
				case ',':
					_encodedChar = 0x1b;
					break;
				case '.':
					_encodedChar = 0x1c;
					break;
				case '/':
					_encodedChar = 0x1d;
					break;
				case '_':
					_encodedChar = 0x1e;
					break;
				case '@':
					_encodedChar = 0x1f;
					break;

				default:
					_encodedChar = 0x00;

					break;
			}
			return _encodedChar;
		}

		/// <summary>
		/// Decodes the 5-bit chars to String
		/// </summary>
		/// <param name="versionletter">integer value of five bits that represent charachter</param>
		/// <returns> Single character string </returns>
		public static string VersionLetter(int versionletter)
		{
			string _encodedChar = "";

			// There is no default case, so any value outside 0..0x1f returns the empty string set
			// above. For example, 0x14 gives "T".
			switch (versionletter)
			{
				case 0x00:
					_encodedChar = " ";
					break;
				case 0x01:
					_encodedChar = "A";
					break;
				case 0x02:
					_encodedChar = "B";
					break;
				case 0x03:
					_encodedChar = "C";
					break;
				case 0x04:
					_encodedChar = "D";
					break;
				case 0x05:
					_encodedChar = "E";
					break;
				case 0x06:
					_encodedChar = "F";
					break;
				case 0x07:
					_encodedChar = "G";
					break;
				case 0x08:
					_encodedChar = "H";
					break;
				case 0x09:
					_encodedChar = "I";
					break;
				case 0x0a:
					_encodedChar = "J";
					break;
				case 0x0b:
					_encodedChar = "K";
					break;
				case 0x0c:
					_encodedChar = "L";
					break;
				case 0x0d:
					_encodedChar = "M";
					break;
				case 0x0e:
					_encodedChar = "N";
					break;
				case 0x0f:
					_encodedChar = "O";
					break;
				case 0x10:
					_encodedChar = "P";
					break;
				case 0x11:
					_encodedChar = "Q";
					break;
				case 0x12:
					_encodedChar = "R";
					break;
				case 0x13:
					_encodedChar = "S";
					break;
				case 0x14:
					_encodedChar = "T";
					break;
				case 0x15:
					_encodedChar = "U";
					break;
				case 0x16:
					_encodedChar = "V";
					break;
				case 0x17:
					_encodedChar = "W";
					break;
				case 0x18:
					_encodedChar = "X";
					break;
				case 0x19:
					_encodedChar = "Y";
					break;
				case 0x1a:
					_encodedChar = "Z";
					break;
				case 0x1b:
					_encodedChar = ",";
					break;
				case 0x1c:
					_encodedChar = ".";
					break;
				case 0x1d:
					_encodedChar = "/";
					break;
				case 0x1e:
					_encodedChar = "_";
					break;
				case 0x1f:
					_encodedChar = "@";
					break;
			}
			return _encodedChar;
		}

		/// <summary>
		/// calculates conditioned resistance
		/// </summary>
		/// <param name="start">initial resistance</param>
		/// <param name="tolerance">tolerance</param>
		/// <param name="reading">number of elements</param>
		/// <returns>Conditioned resistance</returns>
		public static double ConRelRes(double start, double tolerance, int reading)
		{
			double ConRelRes = 0;
			// The growth ratio per step is 1 + 2*tolerance, so the result is start *
			// ratio^reading. For example, start 100, tolerance 0.05 and reading 3 give a ratio of
			// 1.1 and a result of 100 * 1.331 = 133.1.
			ConRelRes = 1 + (2 * tolerance);
			return start * (Math.Pow(ConRelRes, Convert.ToDouble(reading)));
		}

		/// <summary>
		/// calculates inverse conditioned resistance
		/// </summary>
		/// <param name="start">initial resistance</param>
		/// <param name="tolerance">tolerance</param>
		/// <param name="ConRelRes">conditioned resistance</param>
		/// <returns>number of elements</returns>
		public static int InvConRelRes(double start, double tolerance, double ConRelRes)
		{
			if (double.IsNaN(ConRelRes))
			{
				ConRelRes = 0;
			}
			else { }
			double i = 0;
			i = 1 + (2 * tolerance);
			// A logarithm in base 1 + 2*tolerance recovers the exponent that ConRelRes applied.
			// Convert.ToInt32 rounds to the nearest integer, so 133.1 with start 100 and tolerance
			// 0.05 gives log base 1.1 of 1.331, which is about 3.0, and returns 3.
			return Convert.ToInt32(Math.Log(ConRelRes / start, i));
		}

		/// <summary>
		/// decodes unit type
		/// </summary>
		/// <param name="a">int 0,1, or 2</param>
		/// <returns>no, low, or high</returns>
		public static string Unint(int a)
		{
			string _a = "no";
			// Only 1 and 2 map to "low" and "high". Every other value, including negative ones,
			// returns "no".
			switch (a)
			{
				case 0:
					_a = "no";
					break;
				case 1:
					_a = "low";
					break;
				case 2:
					_a = "high";
					break;
			}

			return _a;
		}

		/// <summary>
		/// Encodes unit type
		/// </summary>
		/// <param name="a">no, low, or high</param>
		/// <returns>int 0,1, or 2</returns>
		public static int InvUint(string a)
		{
			int _a = 0;
			// The string switch is case-sensitive, so "Low", a null string or any unknown text
			// matches no case and returns 0.
			switch (a)
			{
				case "no":
					_a = 0;
					break;
				case "low":
					_a = 1;
					break;
				case "high":
					_a = 2;
					break;
			}

			return _a;
		}

		/// <summary>
		/// calculates conditioned resistance
		/// </summary>
		/// <param name="start">initial resistance</param>
		/// <param name="tolerance">tolerance</param>
		/// <param name="reading">number of elements</param>
		/// <returns>conditioned resistance</returns>

		public static double ConRes(double start, double tolerance, int reading)
		{
			double ConRes = 0;
			// The step is linear, unlike ConRelRes, so the result is start + tolerance * reading.
			// For example, start 100, tolerance 0.5 and reading 4 give 102.
			ConRes = tolerance * reading;
			return start + ConRes;
		}

		/// <summary>
		/// calculates inverse conditioned resistance
		/// </summary>
		/// <param name="start">initial resistance</param>
		/// <param name="tolerance">tolerance</param>
		/// <param name="conres">conditioned resistance</param>
		/// <returns>number of elements</returns>

		public static int InvConRes(double start, double tolerance, double conres)
		{
			// Rounding to the nearest count turns a result of 3.9999 from floating error into 4,
			// the count that ConRes was given.
			return (int)Math.Round((conres - start) / tolerance);
		}

		/// <summary>
		/// calculates number of days since  1.1.1998.
		/// </summary>
		/// <param name="datum"></param>
		/// <returns>nuber of days since datum</returns>
		public static int InvReturnDate(DateTime datum)
		{
			DateTime Ref_datum = new DateTime(1998, 1, 1);
			// The cast truncates the fractional day, so 1998-01-01 18:00 gives 0 and 1998-01-11
			// gives 10. Dates before the reference give negative counts.
			return (int)(datum - Ref_datum).TotalDays;
		}

		/// <summary>
		/// converts number of days to corresponding date for year >= 1998
		/// </summary>
		/// <param name="pass">number of days passed from 1.1.1998.</param>
		/// <returns></returns>
		public static DateTime ReturnDate(Int32 pass)
		{
			DateTime date;
			DateTime refDate = new DateTime(1998, 1, 1);
			// This reverses InvReturnDate: 10 gives 1998-01-11. A negative count yields a date
			// before 1998.
			date = refDate.AddDays(pass);
			return date.Date;
		}

		/// <summary>
		/// Checks sensitive axis direction
		/// </summary>
		/// <param name="direction">Numeric value of direction</param>
		/// <returns></returns>
		public static string EnumSensDirecion(int direction)
		{
			var sensDirection = "";
			// Only 0, 1 and 2 are named; any other value gives "UNSUPPORTED".
			switch (direction)
			{
				case 0:
					sensDirection = "x axis";
					break;
				case 1:
					sensDirection = "y axis";
					break;
				case 2:
					sensDirection = "z axis";
					break;
				default:
					sensDirection = "UNSUPPORTED";
					break;
			}

			return sensDirection;
		}

		/// <summary>
		/// Checks polarity of measurement value
		/// </summary>
		/// <param name="polarity">Numeric value of polarity</param>
		/// <returns></returns>
		public static string EnumPolatiry(int polarity)
		{
			var sPolarity = "";
			// Only 0 and 1 are named; any other value gives "UNSUPPORTED".
			switch (polarity)
			{
				case 0:
					sPolarity = "positive";
					break;
				case 1:
					sPolarity = "negative";
					break;
				default:
					sPolarity = "UNSUPPORTED";
					break;
			}

			return sPolarity;
		}

		/// <summary>
		/// encodes calibration inicials string to integer with 5 bit value charachters
		/// </summary>
		/// <param name="initials">calibration inicials string</param>
		/// <returns>int with 5 bit value charachters</returns>
		public static int EncodeCalibrationInitials(string initials)
		{
			int initialsEncoded = 0;
			int i = 0;

			int encodedChar = 0;
			// The padding goes on the left, so one or two characters become three with the real
			// letters in the higher fields. For example, "jd" becomes " JD". An empty string is
			// not padded and fails at Letter[0], and only the first three characters of a longer
			// string are used.
			if (initials.Length == 1)
			{
				initials = "  " + initials;
			}
			else { }

			if (initials.Length == 2)
			{
				initials = " " + initials;
			}
			else { }

			char[] Letter = initials.ToUpper().ToCharArray();
			// Character i lands at bit 5*i, and the three 5-bit fields do not overlap, so adding
			// them acts like OR. For example, " JD" gives 0 + (0x0a << 5) + (0x04 << 10) = 320 +
			// 4096 = 4416, which uses bits 0 to 14 only.
			for (i = 0; i < 3; i++)
			{
				switch (Letter[i])
				{
					case ' ':
						encodedChar = 0x00;
						break;
					case 'A':
						encodedChar = 0x01;
						break;
					case 'B':
						encodedChar = 0x02;
						break;
					case 'C':
						encodedChar = 0x03;
						break;
					case 'D':
						encodedChar = 0x04;
						break;
					case 'E':
						encodedChar = 0x05;
						break;
					case 'F':
						encodedChar = 0x06;
						break;
					case 'G':
						encodedChar = 0x07;
						break;
					case 'H':
						encodedChar = 0x08;
						break;
					case 'I':
						encodedChar = 0x09;
						break;
					case 'J':
						encodedChar = 0x0a;
						break;
					case 'K':
						encodedChar = 0x0b;
						break;
					case 'L':
						encodedChar = 0x0c;
						break;
					case 'M':
						encodedChar = 0x0d;
						break;
					case 'N':
						encodedChar = 0x0e;
						break;
					case 'O':
						encodedChar = 0x0f;
						break;
					case 'P':
						encodedChar = 0x10;
						break;
					case 'Q':
						encodedChar = 0x11;
						break;
					case 'R':
						encodedChar = 0x12;
						break;
					case 'S':
						encodedChar = 0x13;
						break;
					case 'T':
						encodedChar = 0x14;
						break;
					case 'U':
						encodedChar = 0x15;
						break;
					case 'V':
						encodedChar = 0x16;
						break;
					case 'W':
						encodedChar = 0x17;
						break;
					case 'X':
						encodedChar = 0x18;
						break;
					case 'Y':
						encodedChar = 0x19;
						break;
					case 'Z':
						encodedChar = 0x1a;
						break;
					case ',':
						encodedChar = 0x1b;
						break;
					case '.':
						encodedChar = 0x1c;
						break;
					case '/':
						encodedChar = 0x1d;
						break;
					case '_':
						encodedChar = 0x1e;
						break;
					case '@':
						encodedChar = 0x1f;
						break;

					default:
						encodedChar = 0x00;
						break;
				}

				if (i == 2)
				{
					initialsEncoded = initialsEncoded + (encodedChar << 10);

				}
				else { }

				if (i == 1)
				{
					initialsEncoded = initialsEncoded + (encodedChar << 5);
				}
				else { }

				if (i == 0)
				{
					initialsEncoded = initialsEncoded + encodedChar;
				}
				else { }
			}
			return initialsEncoded;
		}

		/// <summary>
		/// encodes calibration certificate JNumber string to integer with 5 bit value charachters
		/// </summary>
		/// <param name="producer">calibration certificate JNumber string</param>
		/// <returns>int with 5 bit value charachters</returns>
		public static int[] EncodeProducer(string producer)
		{
			int v = 0;
			int b = 0;
			int[] producerArray = new int[4];
			// Exactly one of these checks matches a string shorter than 20 characters, and it pads
			// the string on the right with spaces to length 20. The padding goes on the opposite
			// side from EncodeCalibrationInitials. Longer strings are left as they are and only
			// their first 20 characters are encoded.
			if (producer.Length == 0)
			{
				producer = producer + "                    ";
			}
			else { }

			if (producer.Length == 1)
			{
				producer = producer + "                   ";
			}
			else { }

			if (producer.Length == 2)
			{
				producer = producer + "                  ";
			}
			else { }

			if (producer.Length == 3)
			{
				producer = producer + "                 ";
			}
			else { }

			if (producer.Length == 4)
			{
				producer = producer + "                ";
			}
			else { }

			if (producer.Length == 5)
			{
				producer = producer + "               ";
			}
			else { }

			if (producer.Length == 6)
			{
				producer = producer + "              ";
			}
			else { }

			if (producer.Length == 7)
			{
				producer = producer + "             ";
			}
			else { }

			if (producer.Length == 8)
			{
				producer = producer + "            ";
			}
			else { }

			if (producer.Length == 9)
			{
				producer = producer + "           ";
			}
			else { }

			if (producer.Length == 10)
			{
				producer = producer + "          ";
			}
			else { }

			if (producer.Length == 11)
			{
				producer = producer + "         ";
			}
			else { }

			if (producer.Length == 12)
			{
				producer = producer + "        ";
			}
			else { }

			if (producer.Length == 13)
			{
				producer = producer + "       ";
			}
			else { }

			if (producer.Length == 14)
			{
				producer = producer + "      ";
			}
			else { }

			if (producer.Length == 15)
			{
				producer = producer + "     ";
			}
			else { }

			if (producer.Length == 16)
			{
				producer = producer + "    ";
			}
			else { }

			if (producer.Length == 17)
			{
				producer = producer + "   ";
			}
			else { }

			if (producer.Length == 18)
			{
				producer = producer + "  ";
			}
			else { }

			if (producer.Length == 19)
			{
				producer = producer + " ";
			}
			else { }

			char[] Letter = producer.ToUpper().ToCharArray();
			// Character v goes to producerArray[v / 5] at bit 5 * (v % 5). Each int therefore
			// holds five characters in bits 0 to 24. For example, "AB" gives producerArray[0] = 1
			// + (2 << 5) = 65 and zeros elsewhere.
			for (v = 0; v < 20; v++)
			{
				switch (Letter[v])
				{
					case ' ':
						b = 0x00;
						break;
					case 'A':
						b = 0x01;
						break;
					case 'B':
						b = 0x02;
						break;
					case 'C':
						b = 0x03;
						break;
					case 'D':
						b = 0x04;
						break;
					case 'E':
						b = 0x05;
						break;
					case 'F':
						b = 0x06;
						break;
					case 'G':
						b = 0x07;
						break;
					case 'H':
						b = 0x08;
						break;
					case 'I':
						b = 0x09;
						break;
					case 'J':
						b = 0x0a;
						break;
					case 'K':
						b = 0x0b;
						break;
					case 'L':
						b = 0x0c;
						break;
					case 'M':
						b = 0x0d;
						break;
					case 'N':
						b = 0x0e;
						break;
					case 'O':
						b = 0x0f;
						break;
					case 'P':
						b = 0x10;
						break;
					case 'Q':
						b = 0x11;
						break;
					case 'R':
						b = 0x12;
						break;
					case 'S':
						b = 0x13;
						break;
					case 'T':
						b = 0x14;
						break;
					case 'U':
						b = 0x15;
						break;
					case 'V':
						b = 0x16;
						break;
					case 'W':
						b = 0x17;
						break;
					case 'X':
						b = 0x18;
						break;
					case 'Y':
						b = 0x19;
						break;
					case 'Z':
						b = 0x1a;
						break;
					case ',':
						b = 0x1b;
						break;
					case '.':
						b = 0x1c;
						break;
					case '/':
						b = 0x1d;
						break;
					case '_':
						b = 0x1e;
						break;
					case '@':
						b = 0x1f;
						break;

					default:
						b = 0x00;
						break;
				}

				// Each of these blocks matches exactly one index v. Together they apply the v / 5
				// and v % 5 placement described above.
				if (v == 19)
				{
					producerArray[3] = producerArray[3] + (b << 20);
				}
				else { }

				if (v == 18)
				{
					producerArray[3] = producerArray[3] + (b << 15);
				}
				else { }

				if (v == 17)
				{
					producerArray[3] = producerArray[3] + (b << 10);
				}
				else { }

				if (v == 16)
				{
					producerArray[3] = producerArray[3] + (b << 5);
				}
				else { }

				if (v == 15)
				{
					producerArray[3] = producerArray[3] + (b);
				}
				else { }

				if (v == 14)
				{
					producerArray[2] = producerArray[2] + (b << 20);
				}
				else { }

				if (v == 13)
				{
					producerArray[2] = producerArray[2] + (b << 15);
				}
				else { }

				if (v == 12)
				{
					producerArray[2] = producerArray[2] + (b << 10);
				}
				else { }

				if (v == 11)
				{
					producerArray[2] = producerArray[2] + (b << 5);
				}
				else { }

				if (v == 10)
				{
					producerArray[2] = producerArray[2] + (b);
				}
				else { }

				if (v == 9)
				{
					producerArray[1] = producerArray[1] + (b << 20);
				}
				else { }

				if (v == 8)
				{
					producerArray[1] = producerArray[1] + (b << 15);
				}
				else { }

				if (v == 7)
				{
					producerArray[1] = producerArray[1] + (b << 10);
				}
				else { }

				if (v == 6)
				{
					producerArray[1] = producerArray[1] + (b << 5);
				}
				else { }

				if (v == 5)
				{
					producerArray[1] = producerArray[1] + (b);
				}
				else { }

				if (v == 4)
				{
					producerArray[0] = producerArray[0] + (b << 20);
				}
				else { }

				if (v == 3)
				{
					producerArray[0] = producerArray[0] + (b << 15);
				}
				else { }

				if (v == 2)
				{
					producerArray[0] = producerArray[0] + (b << 10);
				}
				else { }

				if (v == 1)
				{
					producerArray[0] = producerArray[0] + (b << 5);
				}
				else { }

				if (v == 0)
				{
					producerArray[0] = producerArray[0] + (b);
				}
				else { }
			}

			return producerArray;
		}

		/// <summary>
		/// decodes 5 bit int array to calibration certificate JNumber string 
		/// </summary>
		/// <param name="initials">5 bit int array</param>
		/// <returns>calibration certificate JNumber string </returns>
		public static string DecodeProducer(int[] initials)
		{
			string _producer = "";
			string symbol;
			long encodedChar = 0;
			// This reverses EncodeProducer: index i reads the 5-bit field at bit 5 * (i % 5) of
			// initials[i / 5]. The array needs at least four elements.
			for (long i = 0; i < 20; i++)
			{
				switch (i)
				{
					case 0:
						encodedChar = initials[0] & 0x01F;
						break;
					case 1:
						encodedChar = (initials[0] >> 5) & 0x01F;
						break;
					case 2:
						encodedChar = (initials[0] >> 10) & 0x01F;
						break;
					case 3:
						encodedChar = (initials[0] >> 15) & 0x01F;
						break;
					case 4:
						encodedChar = (initials[0] >> 20) & 0x01F;
						break;
					case 5:
						encodedChar = initials[1] & 0x01F;
						break;
					case 6:
						encodedChar = (initials[1] >> 5) & 0x01F;
						break;
					case 7:
						encodedChar = (initials[1] >> 10) & 0x01F;
						break;
					case 8:
						encodedChar = (initials[1] >> 15) & 0x01F;
						break;
					case 9:
						encodedChar = (initials[1] >> 20) & 0x01F;
						break;
					case 10:
						encodedChar = initials[2] & 0x01F;
						break;
					case 11:
						encodedChar = (initials[2] >> 5) & 0x01F;
						break;
					case 12:
						encodedChar = (initials[2] >> 10) & 0x01F;
						break;
					case 13:
						encodedChar = (initials[2] >> 15) & 0x01F;
						break;
					case 14:
						encodedChar = (initials[2] >> 20) & 0x01F;
						break;
					case 15:
						encodedChar = initials[3] & 0x01F;
						break;
					case 16:
						encodedChar = (initials[3] >> 5) & 0x01F;
						break;
					case 17:
						encodedChar = (initials[3] >> 10) & 0x01F;
						break;
					case 18:
						encodedChar = (initials[3] >> 15) & 0x01F;
						break;
					case 19:
						encodedChar = (initials[3] >> 20) & 0x01F;
						break;
				}

				// The mask limits encodedChar to 0..0x1f, and every one of those values has a
				// case, so each pass appends exactly one character. The result has 20 characters
				// with the trailing padding kept, so [65, 0, 0, 0] decodes to "AB" followed by 18
				// spaces.
				switch (encodedChar)
				{
					case 0x00:
						symbol = " ";
						break;
					case 0x01:
						symbol = "A";
						break;
					case 0x02:
						symbol = "B";
						break;
					case 0x03:
						symbol = "C";
						break;
					case 0x04:
						symbol = "D";
						break;
					case 0x05:
						symbol = "E";
						break;
					case 0x06:
						symbol = "F";
						break;
					case 0x07:
						symbol = "G";
						break;
					case 0x08:
						symbol = "H";
						break;
					case 0x09:
						symbol = "I";
						break;
					case 0x0a:
						symbol = "J";
						break;
					case 0x0b:
						symbol = "K";
						break;
					case 0x0c:
						symbol = "L";
						break;
					case 0x0d:
						symbol = "M";
						break;
					case 0x0e:
						symbol = "N";
						break;
					case 0x0f:
						symbol = "O";
						break;
					case 0x10:
						symbol = "P";
						break;
					case 0x11:
						symbol = "Q";
						break;
					case 0x12:
						symbol = "R";
						break;
					case 0x13:
						symbol = "S";
						break;
					case 0x14:
						symbol = "T";
						break;
					case 0x15:
						symbol = "U";
						break;
					case 0x16:
						symbol = "V";
						break;
					case 0x17:
						symbol = "W";
						break;
					case 0x18:
						symbol = "X";
						break;
					case 0x19:
						symbol = "Y";
						break;
					case 0x1a:
						symbol = "Z";
						break;
					case 0x1b:
						symbol = ",";
						break;
					case 0x1c:
						symbol = ".";
						break;
					case 0x1d:
						symbol = "/";
						break;
					case 0x1e:
						symbol = "_";
						break;
					case 0x1f:
						symbol = "@";
						break;
					default:
						symbol = "UNSUPPORTED";
						break;
				}
				_producer = _producer + symbol;
			}
			return _producer;
		}

		/// <summary>
		/// decodes 5 bit int to calibration initials string 
		/// </summary>
		/// <param name="initials">int with 5 bit value charachters</param>
		/// <returns>calibration initials string </returns>
		public static string DecodeCalibrationInitials(int initials)
		{
			string _initials = "";
			string symbol;
			int encodedChar = 0;
			// This reverses EncodeCalibrationInitials by reading the fields at bits 0, 5 and 10. A
			// leading pad space survives, so 4416 decodes to " JD".
			for (int i = 0; i < 3; i++)
			{
				switch (i)
				{
					case 0:
						encodedChar = initials & 0x01F;
						break;
					case 1:
						encodedChar = (initials >> 5) & 0x01F;
						break;
					case 2:
						encodedChar = (initials >> 10) & 0x01F;
						break;
				}

				switch (encodedChar)
				{
					case 0x00:
						symbol = " ";
						break;
					case 0x01:
						symbol = "A";
						break;
					case 0x02:
						symbol = "B";
						break;
					case 0x03:
						symbol = "C";
						break;
					case 0x04:
						symbol = "D";
						break;
					case 0x05:
						symbol = "E";
						break;
					case 0x06:
						symbol = "F";
						break;
					case 0x07:
						symbol = "G";
						break;
					case 0x08:
						symbol = "H";
						break;
					case 0x09:
						symbol = "I";
						break;
					case 0x0a:
						symbol = "J";
						break;
					case 0x0b:
						symbol = "K";
						break;
					case 0x0c:
						symbol = "L";
						break;
					case 0x0d:
						symbol = "M";
						break;
					case 0x0e:
						symbol = "N";
						break;
					case 0x0f:
						symbol = "O";
						break;
					case 0x10:
						symbol = "P";
						break;
					case 0x11:
						symbol = "Q";
						break;
					case 0x12:
						symbol = "R";
						break;
					case 0x13:
						symbol = "S";
						break;
					case 0x14:
						symbol = "T";
						break;
					case 0x15:
						symbol = "U";
						break;
					case 0x16:
						symbol = "V";
						break;
					case 0x17:
						symbol = "W";
						break;
					case 0x18:
						symbol = "X";
						break;
					case 0x19:
						symbol = "Y";
						break;
					case 0x1a:
						symbol = "Z";
						break;
					case 0x1b:
						symbol = ",";
						break;
					case 0x1c:
						symbol = ".";
						break;
					case 0x1d:
						symbol = "/";
						break;
					case 0x1e:
						symbol = "_";
						break;
					case 0x1f:
						symbol = "@";
						break;
					default:
						symbol = "UNSUPPORTED";
						break;
				}
				_initials = _initials + symbol;
			}
			return _initials;
		}

		/// <summary>
		/// computes integer value from bytes in interval defined by start and stop
		/// </summary>
		/// <param name="start">position at byte array form which computing beginns</param>
		/// <param name="stop">position at byte array where computing ends</param>
		/// <returns></returns>
		public static int ComputeValue(int start, int stop)
		{
			int number;
			int pow = 0;
			// start is the higher index and stop the lower one, so the span covers start - stop +
			// 1 entries. If start is below stop, N is not positive, the loop does not run, and the
			// method returns 0.
			int N = start - stop + 1;

			int i = 0;
			number = 0;
			for (i = 0; i < N; i++)
			{
				pow = (int)Math.Pow(2, i);
				// Data[stop] carries weight 1 and each higher index doubles the weight. For
				// example, Data[10] = 1, Data[11] = 0 and Data[12] = 1 make ComputeValue(12, 10)
				// return 5. Entries are expected to be 0 or 1; a larger entry is multiplied by its
				// weight rather than treated as a single bit.
				number = number + GlobalData.Data[stop + i] * pow;
			}
			return number;
		}

		/// <summary>
		/// computes float value from bytes in interval defined by start and stop
		/// </summary>
		/// <param name="start">position at byte array form which computing beginns</param>
		/// <param name="stop">position at byte array where computing ends</param>
		/// <returns></returns>
		public static float ComputeSingle(int start, int stop)
		{
			var binary = String.Empty;
			for (int i = 0; i < start - stop + 1; i++)
			{
				// Each byte is appended as its decimal text, so bit entries of 0 or 1 become the
				// characters '0' and '1'. The character at index 0 comes from Data[stop].
				binary += GlobalData.Data[stop + i];
			}
			long sum = 0;
			// Walking the string backwards makes the last character, Data[start], the most
			// significant bit. The first character, Data[stop], ends up as the least significant
			// bit.
			for (int i = binary.Length - 1; i >= 0; i--)
			{
				sum = (sum << 1) + (binary[i] - '0');
			}

			// GetBytes(long) returns eight bytes, and ToSingle reads the first four. On a
			// little-endian machine those four bytes are the low 32 bits of sum, taken as an IEEE
			// single. For example, entries set only at stop+23 through stop+29 form 0x3F800000,
			// which reads as 1.0f.
			return BitConverter.ToSingle(BitConverter.GetBytes(sum), 0);
		}

		/// <summary>
		/// Is used to enter value into Data array
		/// </summary>
		/// <param name="start">Number of first element</param>
		/// <param name="stop">Number of last element</param>
		/// <param name="podatak">Value to be entered</param>
		/// <returns>void</returns>
		public static void FillData(int start, int stop, int podatak)
		{
			int length = start - stop + 1;
			int i = 0;
			for (i = 0; i < length; i++)
			{
				// Bit i of podatak goes to Data[stop + i], the inverse of ComputeValue.
				// FillData(12, 10, 5) sets Data[10] = 1, Data[11] = 0 and Data[12] = 1, and bits
				// of podatak above the span are dropped.
				GlobalData.Data[stop + i] = (byte)((podatak >> i) & 1);
			}
			i = 0;
		}
		public static void FillData(int start, int stop, byte podatak)
		{
			int length = start - stop + 1;
			int i = 0;
			for (i = 0; i < length; i++)
			{
				// The byte is widened to int before shifting, so spans longer than 8 entries get
				// zeros above bit 7.
				GlobalData.Data[stop + i] = (byte)((podatak >> i) & 1);
			}
			i = 0;
		}

		public static void FillData(int start, int stop, float podatak)
		{
			int length, i;
			// The float's four bytes hold its IEEE bits. Bit i is read from byte i / 8 at position
			// i % 8, so a span longer than 32 entries indexes past bytetemp and throws. On a
			// little-endian machine, 1.0f sets Data[stop+23] through Data[stop+29], which
			// ComputeSingle reads back as 1.0f.
			byte[] bytetemp = BitConverter.GetBytes(podatak);
			length = start - stop + 1;
			i = 0;
			for (i = 0; i < length; i++)
			{
				GlobalData.Data[stop + i] = (byte)((bytetemp[i / 8] >> (i % 8)) & 1);
			}
			i = 0;
		}
	}
}

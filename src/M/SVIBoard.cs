/*
 * Wraps the CAPI USB library in static board operations. Both probes open a session with Init and
 * Open and always finish with End. Callers set CurrentUpdateTarget and UpdateData, and the Update
 * delegate picks the matching CAPI routine from them.
 */
using System;
using SVIUpdate.SVIUSB;

namespace SVIUpdate.M
{
	public static class SVIBoard
	{
		public enum BoardType
		{
			Unknown = 0,
			SVI03 = 0x3,
			SVI04 = 0x4,
			SVI05 = 0x5,
			SVI06 = 0x6,
		}

		public enum PowerCondition
		{
			Off = 0,
			On = 1,
		}

		public enum UpdateTarget
		{
			Unknown = 0,
			Firmware,
			Fpga,
			Pll,
			FX3,
			Relocation,
		}

		/// <summary>
		/// Probes power by opening the board: returns On only when Open reports 1, and only then
		/// closes it; the session is ended on both paths.
		/// </summary>
		public static PowerCondition CurrentPowerCondition
		{
			get
			{
				CAPI.Init();
				var result = CAPI.Open(ApplicationType);
				if (result == CAPI.SVIUSB20_RET_NORMAL)
				{
					CAPI.Close(ApplicationType);
					CAPI.End();
					return PowerCondition.On;
				}
				else
				{
					CAPI.End();
					return PowerCondition.Off;
				}
			}
		}

		public static uint ApplicationType
		{
			get
			{
				return CAPI.SVIUSB20_APP_WHO_CTL;
			}
		}

		/// <summary>
		/// Also read by UpdateProgressPage to choose the wait after an update.
		/// </summary>
		public static UpdateTarget CurrentUpdateTarget { get; set; }

		/// <summary>
		/// Must be set before the delegate runs; null throws on Length.
		/// </summary>
		public static byte[] UpdateData { get; set; }

		/// <summary>
		/// Each get returns a new delegate that reads the target and data when invoked, not when
		/// fetched; UpdateProgressPage invokes it inside an open session.
		/// </summary>
		public static Func<uint> Update
		{
			get
			{
				return () =>
				{
					switch (CurrentUpdateTarget)
					{
						case UpdateTarget.Unknown:
							throw new Exception();
						case UpdateTarget.Firmware:
							return CAPI.FirmwareUpdate(UpdateData, (uint)UpdateData.Length);
						case UpdateTarget.Fpga:
							return CAPI.FpgaUpdate(UpdateData, (uint)UpdateData.Length);
						case UpdateTarget.Pll:
							return CAPI.PllUpdate(UpdateData, (uint)UpdateData.Length);
						// FX3, and Relocation through default, have no routine and throw like
						// Unknown.
						case UpdateTarget.FX3:
							throw new Exception();
						default:
							throw new Exception();
					}
				};
			}
		}

		public static BoardType ConnectedBoardType
		{
			get
			{
				try
				{
					CAPI.Init();
					try
					{
						// The finally below calls Close even when Open fails.
						if (CAPI.Open(ApplicationType) != CAPI.SVIUSB20_RET_NORMAL)
						{
							return BoardType.Unknown;
						}

						// Writes one byte at 0x80000000 on I2C address 0x8, then reads 6 bytes
						// back from the same place; only the first byte is used.
						if (CAPI.I2COneBlockWrite(0x8, 1, 0x80000000, new byte[] { 0x09 }) != CAPI.SVIUSB20_RET_NORMAL)
						{
							return BoardType.Unknown;
						}

						var readData = new byte[6];
						if (CAPI.I2COneBlockRead(0x8, (uint)readData.Length, 0x80000000, readData) != CAPI.SVIUSB20_RET_NORMAL)
						{
							return BoardType.Unknown;
						}

						// For example 0x05 gives SVI05; any value outside 0x03 to 0x06 gives
						// Unknown.
						switch (readData[0])
						{
							case 0x03:
								return BoardType.SVI03;
							case 0x04:
								return BoardType.SVI04;
							case 0x05:
								return BoardType.SVI05;
							case 0x06:
								return BoardType.SVI06;

							default:
								return BoardType.Unknown;
						}
					}
					finally
					{
						CAPI.Close(ApplicationType);
					}
				}
				finally
				{
					CAPI.End();
				}
			}
		}
	}
}

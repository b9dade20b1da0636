/*
 * Declares the managed bindings for the native sviusb20.dll library: status and parameter
 * constants, structs laid out to match the native buffers, and extern methods that forward
 * straight to the library's exports. The class keeps no managed state; any session state lives
 * inside the native library, which the runtime loads on the first call to any of these methods and
 * which throws DllNotFoundException if it can't be found. Structs are passed by ref so the native
 * side fills the caller's instance in place, and byte arrays are passed as a pointer to their
 * first element with a separate length argument.
 */
using System.Runtime.InteropServices;

namespace SVIUpdate.SVIUSB
{
    /// <summary>
    /// Static holder only; every member is a constant, a struct definition or an extern
    /// declaration, so nothing here needs construction or disposal.
    /// </summary>
    public static class CAPI
    {
        /// <summary>
        /// Result codes for the native calls. Only SVIUSB20_RET_NORMAL is small (1); every other
        /// code is a large unsigned value, so these must stay uint, because an int would not hold
        /// them.
        /// </summary>
        public const uint SVIUSB20_RET_NORMAL = 1U;
        public const uint SVIUSB20_RET_ERROR_DEVICE = 3758096384U;
        public const uint SVIUSB20_RET_ERROR_DEVOPEN = 4026531841U;
        public const uint SVIUSB20_RET_ERROR_MULTIOPEN = 4026531842U;
        public const uint SVIUSB20_RET_ERROR_NOOPEN = 4026531843U;
        public const uint SVIUSB20_RET_ERROR_PARAMETER = 4026531844U;
        public const uint SVIUSB20_RET_ERROR_COM = 4026531845U;
        public const uint SVIUSB20_RET_ERROR_NOIDLE = 4026531846U;
        public const uint SVIUSB20_RET_ERROR_FMUPDATE_T = 4026531847U;
        public const uint SVIUSB20_RET_ERROR_FPUPDATE_T = 4026531848U;
        public const uint SVIUSB20_RET_ERROR_GSTS2_T = 4026531849U;
        public const uint SVIUSB20_RET_ERROR_MDATA_T = 4026531850U;
        public const uint SVIUSB20_RET_ERROR_SVI = 4043309056U;
        /// <summary>
        /// Two distinct values whose names match the ulAppWho parameter taken by Open, Close and
        /// EnumDevice.
        /// </summary>
        public const uint SVIUSB20_APP_WHO_REC = 1U;
        public const uint SVIUSB20_APP_WHO_CTL = 2U;
        /// <summary>
        /// Device status codes, separate from the SVIUSB20_RET_ results. SVI_STS_SUCCESS and
        /// SVIUSB20_RET_NORMAL are both 1, so comparing against the wrong family can look like
        /// success.
        /// </summary>
        public const uint SVI_STS_SUCCESS = 1U;
        public const uint SVI_STS_FRAMEPENDING = 2U;
        public const uint SVI_STS_CAPCANCELED = 3U;
        public const uint SVI_STS_BUSY = 17U;
        public const uint SVI_STS_RECOVERYMODE = 18U;
        public const uint SVI_STS_I2CACTIVE = 19U;
        public const uint SVI_STS_CMD_INVALID = 257U;
        public const uint SVI_STS_PRM_INVALID = 258U;
        public const uint SVI_STS_SEQ_INVALID = 259U;
        public const uint SVI_STS_I2C_ACKTIMEOUT = 1537U;
        public const uint SVI_STS_I2C_PRETIMEOUT = 1538U;
        public const uint SVI_STS_I2C_POSTTIMEOUT = 1539U;
        public const uint SVI_STS_USB_ERROR = 3073U;
        public const uint SVI_STS_UPDATE_INVALID = 3585U;
        public const uint SVI_STS_FROMERS_ERROR = 3586U;
        public const uint SVI_STS_FROMWT_ERROR = 3587U;
        public const uint SVI_STS_INTERNAL_ERROR = 3841U;
        public const uint SVI_STS_RESOURCE_ERROR = 3842U;
        /// <summary>
        /// Each mask is a single distinct bit (1 &lt;&lt; n for n from 0 to 6), so they can be ORed
        /// together without overlap; for example, BIT0 | BIT3 gives 9.
        /// </summary>
        public const uint SVIUSB20_SETPARAM_BIT0 = 1U;
        public const uint SVIUSB20_SETPARAM_BIT1 = 2U;
        public const uint SVIUSB20_SETPARAM_BIT2 = 4U;
        public const uint SVIUSB20_SETPARAM_BIT3 = 8U;
        public const uint SVIUSB20_SETPARAM_BIT4 = 16U;
        public const uint SVIUSB20_SETPARAM_BIT5 = 32U;
        public const uint SVIUSB20_SETPARAM_BIT6 = 64U;
        /// <summary>
        /// Selector values rather than bit masks: each group holds small values to be stored in one
        /// field, so ORing them together would not give a meaningful combination.
        /// </summary>
        public const uint SVIUSB20_SETPARAM_SPEED_100 = 0U;
        public const uint SVIUSB20_SETPARAM_SPEED_200 = 1U;
        public const uint SVIUSB20_SETPARAM_SPEED_400 = 1U;
        public const uint SVIUSB20_SETPARAM_CAMPOWER_OF = 0U;
        public const uint SVIUSB20_SETPARAM_CAMPOWER_ON = 1U;
        public const uint SVIUSB20_SETPARAM_I2CSPEED_4 = 0U;
        public const uint SVIUSB20_SETPARAM_I2CSPEED_2 = 1U;
        public const uint SVIUSB20_SETPARAM_I2CSPEED_1 = 2U;
        public const uint SVIUSB20_I2CSTART_PARAM_OFF = 0U;
        public const uint SVIUSB20_I2CSTART_PARAM_ON = 1U;
        public const uint SVIUSB20_I2CREADSET_PARAM_NOACK = 0U;
        public const uint SVIUSB20_I2CREADSET_PARAM_ACK = 1U;

        /// <summary>
        /// Each export is declared twice, once under its exported name and once under a short alias
        /// that binds the same entry point through EntryPoint. The two are interchangeable, and a
        /// change to a signature has to be made to both so they stay consistent.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern void SVIUSB20_Init();

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_Init")]
        public static extern void Init();

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_Open(uint ulAppWho);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_Open")]
        public static extern uint Open(uint ulAppWho);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_Close(uint ulAppWho);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_Close")]
        public static extern uint Close(uint ulAppWho);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_BusReset();

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_BusReset")]
        public static extern uint BusReset();

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_DeviceReset();

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_DeviceReset")]
        public static extern uint DeviceReset();

        /// <summary>
        /// The struct is passed by reference as a pointer to the caller's instance, so the native
        /// side writes the status fields directly into it. Its field order and sizes must match the
        /// native layout exactly.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_GetStatus(ref CAPI.GET_STATUS pGetStatus);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_GetStatus")]
        public static extern uint GetStatus(ref CAPI.GET_STATUS pGetStatus);

        /// <summary>
        /// The status arrives through the out parameter; the method's return value is the call
        /// result, which is separate from that status.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_GetStatus2(out uint pulStatus);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_GetStatus2")]
        public static extern uint GetStatus2(out uint pulStatus);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_SetParam(ref CAPI.SET_PARAM pParam);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_SetParam")]
        public static extern uint SetParam(ref CAPI.SET_PARAM pParam);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_MonStart(ref CAPI.MONITOR_PARAM pMonParam);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_MonStart")]
        public static extern uint MonStart(ref CAPI.MONITOR_PARAM pMonParam);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_MonStop();

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_MonStop")]
        public static extern uint MonStop();

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_MonGetHeader(ref CAPI.MON_HEADER pHeader);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_MonGetHeader")]
        public static extern uint MonGetHeader(ref CAPI.MON_HEADER pHeader);

        /// <summary>
        /// Only a pointer to the array crosses the boundary, not its length, so ulRcvLen must not
        /// exceed lpFrameBuf.Length. The number of bytes actually received comes back in
        /// pulRetRcvLen.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_MonGetFrame(byte[] lpFrameBuf, uint ulRcvLen, ref uint pulRetRcvLen);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_MonGetFrame")]
        public static extern uint MonGetFrame(byte[] lpFrameBuf, uint ulRcvLen, ref uint pulRetRcvLen);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_RecStart(ref CAPI.RECORD_PARAM pRecParam);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_RecStart")]
        public static extern uint RecStart(ref CAPI.RECORD_PARAM pRecParam);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_RecStop();

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_RecStop")]
        public static extern uint RecStop();

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_RecGetHeader(ref CAPI.REC_HEADER pHeader);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_RecGetHeader")]
        public static extern uint RecGetHeader(ref CAPI.REC_HEADER pHeader);

        /// <summary>
        /// Same buffer contract as MonGetFrame: ulRcvLen is the only bound the native side sees,
        /// and pulRetRcvLen reports how many bytes were delivered.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_RecGetFrames(byte[] lpFrameBuf, uint ulRcvLen, ref uint pulRetRcvLen);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_RecGetFrames")]
        public static extern uint RecGetFrames(byte[] lpFrameBuf, uint ulRcvLen, ref uint pulRetRcvLen);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_I2CStop();

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_I2CStop")]
        public static extern uint I2CStop();

        /// <summary>
        /// ulDataSize tells the native side how many bytes to read from lpFirmData and should not
        /// be larger than the array. The same applies to FpgaUpdate, PllUpdate and PllSet.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_FirmwareUpdate(byte[] lpFirmData, uint ulDataSize);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_FirmwareUpdate")]
        public static extern uint FirmwareUpdate(byte[] lpFirmData, uint ulDataSize);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_FpgaUpdate(byte[] lpFpgaData, uint ulDataSize);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_FpgaUpdate")]
        public static extern uint FpgaUpdate(byte[] lpFpgaData, uint ulDataSize);

        /// <summary>
        /// ulLen counts the bytes taken from pucSendBuf. The array must hold at least that many,
        /// because its own length is not passed.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_I2COneBlockWrite(uint ulSlaveAdr, uint ulLen, uint ulWriteMode, byte[] pucSendBuf);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_I2COneBlockWrite")]
        public static extern uint I2COneBlockWrite(uint ulSlaveAdr, uint ulLen, uint ulWriteMode, byte[] pucSendBuf);

        /// <summary>
        /// The native side writes ulLen bytes into pucRcvBuf, so the caller must allocate at least
        /// ulLen bytes beforehand.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_I2COneBlockRead(uint ulSlaveAdr, uint ulLen, uint ulReadMode, byte[] pucRcvBuf);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_I2COneBlockRead")]
        public static extern uint I2COneBlockRead(uint ulSlaveAdr, uint ulLen, uint ulReadMode, byte[] pucRcvBuf);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_I2CBufferWrite(uint ulLen, uint ulWriteMode, byte[] pucBuffer);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_I2CBufferWrite")]
        public static extern uint I2CBufferWrite(uint ulLen, uint ulWriteMode, byte[] pucBuffer);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_GetUSBDesc(int iFlag);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_GetUSBDesc")]
        public static extern uint GetUSBDesc(int iFlag);

        /// <summary>
        /// pulData is passed by reference, so the native side can both read the caller's value and
        /// write a result back into the same variable.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_GpioAcc(uint ulMode, uint ulBitMask, ref uint pulData, uint ulRsv);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_GpioAcc")]
        public static extern uint GpioAcc(uint ulMode, uint ulBitMask, ref uint pulData, uint ulRsv);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_PllUpdate(byte[] lpPllData, uint ulDataSize);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_PllUpdate")]
        public static extern uint PllUpdate(byte[] lpPllData, uint ulDataSize);

        /// <summary>
        /// The caller allocates pcVerBuf and the native side writes into it. sbyte matches a signed
        /// C char element, and the required size is not expressed in this declaration.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_GetVersion(sbyte[] pcVerBuf);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_GetVersion")]
        public static extern uint GetVersion(sbyte[] pcVerBuf);

        /// <summary>
        /// Declared void, so these calls report no result code and failures cannot be detected
        /// through a return value.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static extern void SVIUSB20_End();

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_End")]
        public static extern void End();

        [DllImport("sviusb20.dll")]
        public static extern void SVIUSB20_DeviceSelect(uint ulBoardNo);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_DeviceSelect")]
        public static extern void DeviceSelect(uint ulBoardNo);

        [DllImport("sviusb20.dll")]
        public static extern void SVIUSB20_DeviceRelease();

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_DeviceRelease")]
        public static extern void DeviceRelease();

        /// <summary>
        /// Declared unsafe because the table is a raw pointer. The caller must pin or stackalloc a
        /// uint buffer large enough for whatever the native side writes, since no length is passed,
        /// and the device count comes back through pulSVI_Num.
        /// </summary>
        [DllImport("sviusb20.dll")]
        public static unsafe extern uint SVIUSB20_EnumDevice(uint ulAppWho, out uint pulSVI_Num, uint* pulSVI_NumTable);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_EnumDevice")]
        public static unsafe extern uint EnumDevice(uint ulAppWho, out uint pulSVI_Num, uint* pulSVI_NumTable);

        [DllImport("sviusb20.dll")]
        public static extern uint SVIUSB20_PllSet(byte[] lpPllData, uint ulDataSize);

        [DllImport("sviusb20.dll", EntryPoint = "SVIUSB20_PllSet")]
        public static extern uint PllSet(byte[] lpPllData, uint ulDataSize);

        /// <summary>
        /// Twelve uint fields in sequential layout make 48 bytes with no padding.
        /// </summary>
        public struct GET_STATUS
        {
            public uint ulBasicStatus;
            public uint ulHWVersion;
            public uint ulFWVersion;
            public uint ulOPStatus;
            public uint ulStartupStatus;
            public uint ulOrgSizeW;
            public uint ulOrgSizeH;
            public uint ulCutout_x;
            public uint ulCutout_y;
            public uint ulCutSizeW;
            public uint ulCutSizeH;
            public uint ulCamStatus;
        }

        public struct MONITOR_PARAM
        {
            public uint ulCutout_x;
            public uint ulCutout_y;
            public uint ulCutout_w;
            public uint ulCutout_h;
        }

        /// <summary>
        /// Eleven uints (44 bytes), six ushorts (12 bytes) and two more uints give 64 bytes, and
        /// the inline fixed array of 112 uints adds 448, for 512 bytes in total. The fixed buffer
        /// sits inside the struct itself, which is why the struct needs unsafe.
        /// </summary>
        public unsafe struct MON_HEADER
        {
            public uint ulStatus;
            public uint ulPendingInfo;
            public uint ulOrgSizeW;
            public uint ulOrgSizeH;
            public uint ulCutout_x;
            public uint ulCutout_y;
            public uint ulMonSizeW;
            public uint ulMonSizeH;
            public uint ulFrameRate;
            public uint ulLoseFrame;
            public uint ulOpticalAxisInfo;
            public ushort usCursorX;
            public ushort usCursorY;
            public ushort usWakuLeftX;
            public ushort usWakuLeftY;
            public ushort usWakuRightX;
            public ushort usWakuRightY;
            public uint ulReserve1;
            public uint ulVsyncReadLen;
            public fixed uint ulVsyncVal[112];
        }

        /// <summary>
        /// Under default alignment, two padding bytes follow Off_High so that Off_Low starts at
        /// offset 4 and Quad_dat at 8, making 12 bytes in all.
        /// </summary>
        public struct READWRITE_BLOCK
        {
            public ushort Off_High;
            public uint Off_Low;
            public uint Quad_dat;
        }

        /// <summary>
        /// Three uints in sequential layout make 12 bytes.
        /// </summary>
        public struct RECORD_PARAM
        {
            public uint ulFrameCount;
            public uint ulBufferCount;
            public uint ulRecMode;
        }

        /// <summary>
        /// Pack = 1 removes all padding. ubCompFlag sits at offset 12, ulNumScan at 13, usDataWidth
        /// at 17, the reserve byte at 19 and ulRecHeaderSize at 20, for 24 bytes. Without the
        /// attribute, ulNumScan would move to 16 and the struct would grow to 28 bytes, shifting
        /// every later field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public unsafe struct REC_HEADER
        {
            public uint ulStatus;
            public uint ulPendingInfo;
            public byte ubFirmVersion;
            public byte ubHardVersion;
            public ushort usNumChannel;
            public byte ubCompFlag;
            public uint ulNumScan;
            public ushort usDataWidth;
            public fixed byte ulReserve[1];
            public uint ulRecHeaderSize;
        }

        /// <summary>
        /// Six uints in sequential layout make 24 bytes. ulParamBitFlag has room for the
        /// SVIUSB20_SETPARAM_BIT masks ORed together.
        /// </summary>
        public struct SET_PARAM
        {
            public uint ulParamBitFlag;
            public uint ulVsyncFlag;
            public uint ulCamPower;
            public uint ulI2CSpeed;
            public uint ulMonMode;
            public uint ulPixelInfo;
        }
    }
}

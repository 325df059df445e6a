/*
 * Keeps an in-memory image of a device configuration as 16-bit words and gives each setting a
 * fixed word address. Public Write methods pack their arguments into bit fields, two-word floats
 * or zero-terminated byte strings, and the matching Read methods unpack the same layout. Both go
 * through private helpers that accept only addresses 1 to 2999. Most methods return false as soon
 * as one helper call fails, and words written before the failure stay changed. float_to_half and
 * half_to_float are standalone converters whose return value is true on failure. The first EE_MAX
 * words form the transferable image: they are copied whole to a stream, file or serial port,
 * loaded back from a file, or moved in 64-byte read blocks and 32-byte write blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace HYDRO.Core.Models
{
    /// <summary>
    /// Every address below counts 16-bit words in the eeprom array, not bytes. A string field of N
    /// bytes occupies N/2 words, with the first character in the low byte of each word.
    /// </summary>
    public class HydroEEPROM
    {
        /// <summary>
        /// Word 1 carries the device type in bits 0-1 and three version nibbles in bits 4-15, as
        /// ReadDevType and ReadVer decode them. The value 1 is also what get_slot_vir_addr returns
        /// for a bad slot, and WriteSlot and ReadSlot test for it.
        /// </summary>
        const UInt16 EE_DEV_ID = 1;
        /// <summary>
        /// Each slot takes 25 words starting at 2 + 25 × (n - 1). The title is in words +0..+9, the
        /// packed alarm/precision/f_time word at +10, float a at +11 and b at +13, par/sensor at
        /// +15, the unit in +16..+20, and floats x1 at +21 and x2 at +23.
        /// </summary>
        const UInt16 EE_SLOT1 = 2;
        const UInt16 EE_SLOT2 = 27;
        const UInt16 EE_SLOT3 = 52;
        const UInt16 EE_SLOT4 = 77;
        const UInt16 EE_SLOT5 = 102;
        const UInt16 EE_SLOT6 = 127;
        const UInt16 EE_SLOT7 = 152;
        const UInt16 EE_SLOT8 = 177;
        const UInt16 EE_SLOT9 = 202;
        const UInt16 EE_SLOT10 = 227;
        const UInt16 EE_SLOT11 = 252;
        const UInt16 EE_SLOT12 = 277;
        const UInt16 EE_SLOT13 = 302;
        const UInt16 EE_SLOT14 = 327;
        const UInt16 EE_SLOT15 = 352;
        const UInt16 EE_SLOT16 = 377;
        const UInt16 EE_SLOT17 = 402;
        const UInt16 EE_SLOT18 = 427;
        const UInt16 EE_SLOT19 = 452;
        const UInt16 EE_SLOT20 = 477;
        const UInt16 EE_SLOT21 = 502;
        const UInt16 EE_SLOT22 = 527;
        const UInt16 EE_SLOT23 = 552;
        const UInt16 EE_SLOT24 = 577;
        const UInt16 EE_SLOT25 = 602;
        const UInt16 EE_SLOT26 = 627;
        const UInt16 EE_SLOT27 = 627;
        const UInt16 EE_SLOT28 = 627;
        /// <summary>
        /// 20 bytes, so a title fills at most the ten words +0..+9, ending just before the packed
        /// word at +10.
        /// </summary>
        const UInt16 EE_SLOT_TITLE_LEN = 20;

        /* Serial Number */
        const UInt16 EE_SERIAL = 652;
        /// <summary>
        /// 20 bytes, ten words 652..661, shared by WriteSerial and WriteDeviceName.
        /// </summary>
        const UInt16 EE_SERIAL_LEN = 20;

        /// <summary>
        /// One word: normal send time in the low byte, alarm send time in the high byte.
        /// </summary>
        const UInt16 EE_SENDTIME = 668;
        /// <summary>
        /// Each threshold is a float spread over two words, so alarm n uses 669 + 4(n - 1) for up
        /// and the two words after it for down. Alarm 1 covers 669..672 and alarm 3 covers
        /// 677..680.
        /// </summary>
        const UInt16 EE_ALARM1_UP = 669;
        const UInt16 EE_ALARM1_DOWN = 671;
        const UInt16 EE_ALARM2_UP = 673;
        const UInt16 EE_ALARM2_DOWN = 675;
        const UInt16 EE_ALARM3_UP = 677;
        const UInt16 EE_ALARM3_DOWN = 679;

        /* FTP */
        const UInt16 EE_FTP_USER = 681;
        /// <summary>
        /// User and password hold 30 bytes each, fifteen words: user 681..695, password 696..710.
        /// </summary>
        const UInt16 EE_FTP_PASS = 696;
        const UInt16 EE_FTP_LEN = 30;

        /// <summary>
        /// 80 bytes, forty words 711..750, ending just below EE_SENDOFFSET at 751.
        /// </summary>
        const UInt16 EE_FTP_URL = 711;
        const UInt16 EE_URL_LEN = 80;

        const UInt16 EE_FTP_PORT = 869;

        /* FLAG SFTP */
        const UInt16 EE_FLAG_SFTP = 870;
        /// <summary>
        /// Both FTP flags share word 870. WriteFTP puts sftp in bit 0 and activeFtp in bit 1, and
        /// ReadFTP masks each out of that same word.
        /// </summary>
        const UInt16 EE_FLAG_ACTIVEFTP = 870;

        /* SEND OFFSET */
        const UInt16 EE_SENDOFFSET = 751;

        /* STABALIZATION_TIME */
        const UInt16 EE_STABTIME = 752;
        /* NUmber of trials of connection and time to try */
        const UInt16 EE_FTP_TRY_CON = 753;

        /* RECONFIGURATION TIME */
        const UInt16 EE_RCONFIGURATION_TIME = 1108;

        /* SIM CSMS */
        const UInt16 EE_SIM_CSMS = 754;
        /// <summary>
        /// 24 bytes, twelve words 754..765, right before the PIN word.
        /// </summary>
        const UInt16 EE_SIM_CSMS_LEN = 24;
        /// <summary>
        /// Single word. EE_SIM_PIN_OFF (0xFFFF) here means no PIN is set.
        /// </summary>
        const UInt16 EE_SIM_PIN = 766;
        /* FTP APN */
        const UInt16 EE_FTP_APN = 767;
        /// <summary>
        /// The three APN strings are 30 bytes, fifteen words, each: login 767..781, password
        /// 782..796, user 852..866.
        /// </summary>
        const UInt16 EE_FTP_APN_LEN = 30;
        const UInt16 EE_APN_USER = 852;
        const UInt16 EE_APN_USER_LEN = 30;
        const UInt16 EE_APN_PASS = 782;
        const UInt16 EE_APN_PASS_LEN = 30;
        /* SMS_NUMBER */
        const UInt16 EE_SMS_NUM1 = 797;
        /// <summary>
        /// Each SMS number holds 24 bytes, twelve words: 797..808, 809..820 and 821..832.
        /// </summary>
        const UInt16 EE_SMS_NUM2 = 809;
        const UInt16 EE_SMS_NUM3 = 821;
        const UInt16 EE_SMS_LEN = 24;

        /* REGISTERS */
        const UInt16 EE_START_REG = 2600;
        /// <summary>
        /// The packed register-type words sit at 2601..2604, next to EE_START_REG at 2600. Being
        /// above EE_MAX, these five words exist only in this in-memory image and are not among the
        /// 1162 words saved, loaded, sent or split into blocks.
        /// </summary>
        const UInt16 EE_REGISTERS_CONF_1 = 2601;
        const UInt16 EE_REGISTERS_CONF_2 = 2602;
        const UInt16 EE_REGISTERS_CONF_3 = 2603;
        const UInt16 EE_REGISTERS_CONF_4 = 2604;
        /// <summary>
        /// Packed line settings: baud code in bits 0-3, parity in bits 4-5, stop bits in bits 6-7
        /// and function in bits 8-9, as ReadModbusLine masks them.
        /// </summary>
        const UInt16 EE_MODBUS_CONF = 833;
        /// <summary>
        /// START_REG_n equals EE_REGISTERS_INFO_1 - 9 + (n - 1). WriteModbusSlots and
        /// ReadModbusSlots reach these words through that offset rather than by name.
        /// </summary>
        const UInt16 EE_START_REG_1 = 834;
        const UInt16 EE_START_REG_2 = 835;
        const UInt16 EE_START_REG_3 = 836;
        const UInt16 EE_START_REG_4 = 837;
        const UInt16 EE_START_REG_5 = 838;
        const UInt16 EE_START_REG_6 = 839;
        const UInt16 EE_START_REG_7 = 840;
        const UInt16 EE_START_REG_8 = 841;
        const UInt16 EE_START_REG_9 = 842;
        /// <summary>
        /// One word per Modbus sensor: number of registers in the high byte, sensor address in the
        /// low byte.
        /// </summary>
        const UInt16 EE_REGISTERS_INFO_1 = 843;
        const UInt16 EE_REGISTERS_INFO_2 = 844;
        const UInt16 EE_REGISTERS_INFO_3 = 845;
        const UInt16 EE_REGISTERS_INFO_4 = 846;
        const UInt16 EE_REGISTERS_INFO_5 = 847;
        const UInt16 EE_REGISTERS_INFO_6 = 848;
        const UInt16 EE_REGISTERS_INFO_7 = 849;
        const UInt16 EE_REGISTERS_INFO_8 = 850;
        const UInt16 EE_REGISTERS_INFO_9 = 851;

        /* SERVICE TAG */
        const UInt16 EE_SERVICE_TAG = 855;
        /// <summary>
        /// 16 bytes, eight words starting at 855.
        /// </summary>
        const UInt16 EE_SERVICE_LEN = 16;
        const UInt16 EE_ANALOG_KEY = 871; // --> Register  that saves the setting where the measurement is made.
        /// <summary>
        /// 12 V setting in bits 0-1 and 5 V setting in bits 2-3, so each value is 0..3.
        /// </summary>
        const UInt16 EE_POWER = 872;
        /// <summary>
        /// Packed date: day in bits 0-4, month in bits 5-8, year offset in bits 9-11.
        /// </summary>
        const UInt16 EE_DATE = 873;

        /* sms via SDAlarm */
        const UInt16 EE_SMS_MSG_1 = 874;
        /// <summary>
        /// Each message holds 80 bytes, forty words: 874..913, 914..953 and 954..993. ReadMsgSMS
        /// steps by 40 words from EE_SMS_MSG_1.
        /// </summary>
        const UInt16 EE_SMS_MSG_2 = 914;
        const UInt16 EE_SMS_MSG_3 = 954;
        const UInt16 EE_SMS_MSG_LEN = 80;

        /* Calibration for alarm */
        const UInt16 EE_SMS_A_1 = 994;
        /// <summary>
        /// Each alarm has a float a followed by a float b, four words per alarm: alarm 1 at
        /// 994..997, alarm 2 at 998..1001, alarm 3 at 1002..1005.
        /// </summary>
        const UInt16 EE_SMS_B_1 = 996;
        const UInt16 EE_SMS_A_2 = 998;
        const UInt16 EE_SMS_B_2 = 1000;
        const UInt16 EE_SMS_A_3 = 1002;
        const UInt16 EE_SMS_B_3 = 1004;


        /* Modbus slave config */
        const UInt16 EE_ModbusSlaveReg_CH_1 = 1007;
        /// <summary>
        /// One word per channel, so channel n sits at 1006 + n.
        /// </summary>
        const UInt16 EE_ModbusSlaveReg_CH_2 = 1008;
        const UInt16 EE_ModbusSlaveReg_CH_3 = 1009;
        const UInt16 EE_ModbusSlaveReg_CH_4 = 1010;
        const UInt16 EE_ModbusSlaveReg_CH_5 = 1011;
        const UInt16 EE_ModbusSlaveReg_CH_6 = 1012;
        const UInt16 EE_ModbusSlaveReg_CH_7 = 1013;
        const UInt16 EE_ModbusSlaveReg_CH_8 = 1014;
        const UInt16 EE_ModbusSlaveReg_CH_9 = 1015;
        const UInt16 EE_ModbusSlaveReg_CH_10 = 1016;
        const UInt16 EE_ModbusSlaveReg_CH_11 = 1017;
        const UInt16 EE_ModbusSlaveReg_CH_12 = 1018;
        const UInt16 EE_ModbusSlaveReg_CH_13 = 1019;
        const UInt16 EE_ModbusSlaveReg_CH_14 = 1020;
        const UInt16 EE_ModbusSlaveReg_CH_15 = 1021;
        const UInt16 EE_ModbusSlaveReg_CH_16 = 1022;
        const UInt16 EE_ModbusSlaveReg_CH_17 = 1023;
        const UInt16 EE_ModbusSlaveReg_CH_18 = 1024;
        const UInt16 EE_ModbusSlaveReg_CH_19 = 1025;
        const UInt16 EE_ModbusSlaveReg_CH_20 = 1026;
        const UInt16 EE_ModbusSlaveReg_CH_21 = 1027;
        const UInt16 EE_ModbusSlaveReg_CH_22 = 1028;
        const UInt16 EE_ModbusSlaveReg_CH_23 = 1029;
        const UInt16 EE_ModbusSlaveReg_CH_24 = 1030;
        const UInt16 EE_ModbusSlaveReg_CH_25 = 1031;
        const UInt16 EE_ModbusSlaveReg_CH_26 = 1032;
        /// <summary>
        /// Data types are packed two channels per word from here: the even channel index goes in
        /// the low byte and the odd one in the high byte.
        /// </summary>
        const UInt16 EE_ModbusSlaveDataType_CH_1i2 = 1033; /* realiza calculo para calcular el total de registros y por cada registro */

        /* Modbus master / slave mode */
        const UInt16 EE_ModbusMasterSlave = 1046;
        /// <summary>
        /// INFO2_n holds sensor n's type of data in the high byte and its function in the low byte.
        /// </summary>
        const UInt16 EE_MOD_MASTER_INFO2_1 = 1047;
        const UInt16 EE_MOD_MASTER_INFO2_2 = 1048;
        const UInt16 EE_MOD_MASTER_INFO2_3 = 1049;
        const UInt16 EE_MOD_MASTER_INFO2_4 = 1050;
        const UInt16 EE_MOD_MASTER_INFO2_5 = 1051;
        const UInt16 EE_MOD_MASTER_INFO2_6 = 1052;
        const UInt16 EE_MOD_MASTER_INFO2_7 = 1053;
        const UInt16 EE_MOD_MASTER_INFO2_8 = 1054;
        const UInt16 EE_MOD_MASTER_INFO2_9 = 1055;
        const UInt16 EE_MOD_MASTER_INFO3_1 = 1056;
        const UInt16 EE_MOD_MASTER_INFO3_2 = 1057;
        const UInt16 EE_MOD_MASTER_INFO3_3 = 1058;
        const UInt16 EE_MOD_MASTER_INFO3_4 = 1059;
        const UInt16 EE_MOD_MASTER_INFO3_5 = 1060;
        const UInt16 EE_MOD_MASTER_INFO3_6 = 1061;
        const UInt16 EE_MOD_MASTER_INFO3_7 = 1062;
        const UInt16 EE_MOD_MASTER_INFO3_8 = 1063;
        const UInt16 EE_MOD_MASTER_INFO3_9 = 1064;

        /* SDI-12 */
        const UInt16 EE_SDIA_1 = 1092;
        /// <summary>
        /// Each SDI-12 sensor has two words at 1092 + 2 × index: version, type and address in the
        /// first, index in the second.
        /// </summary>
        const UInt16 EE_SDIA_2 = 1093;
        const UInt16 EE_SDIB_1 = 1094;
        const UInt16 EE_SDIB_2 = 1095;
        const UInt16 EE_SDIC_1 = 1096;
        const UInt16 EE_SDIC_2 = 1097;
        const UInt16 EE_SDID_1 = 1098;
        const UInt16 EE_SDID_2 = 1099;
        const UInt16 EE_SDIE_1 = 1100;
        const UInt16 EE_SDIE_2 = 1101;
        const UInt16 EE_SDIF_1 = 1102;
        const UInt16 EE_SDIF_2 = 1103;
        const UInt16 EE_SDIG_1 = 1104;
        const UInt16 EE_SDIG_2 = 1105;
        const UInt16 EE_SDIH_1 = 1106;
        const UInt16 EE_SDIH_2 = 1107;

        /* Hour sampling time */
        const UInt16 EE_HOUR_SLOT_1 = 1110;
        /// <summary>
        /// Two words per slot at 1110 + 2(slot - 1), so slot 26 uses 1160 and 1161.
        /// </summary>
        const UInt16 EE_HOUR_SLOT_26 = 1160;
        /// <summary>
        /// Length of the transferable image in words. Word 1161, the last hour-slot word, is the
        /// highest address it covers, and SIZE_EEPROM doubles this for the byte count.
        /// </summary>
        public const UInt16 EE_MAX = 1162;

        public const byte EE_CONFIG_OK = 0x00;
        public const byte EE_CONFIG_ERROR = 0x01;

        public const byte EE_CONFIG_SENSOR_EMPTY = 0x00;
        public const byte EE_CONFIG_SENSOR_SDI12_1 = 0x01;
        public const byte EE_CONFIG_SENSOR_SDI12_2 = 0x02;
        public const byte EE_CONFIG_SENSOR_MAXIBOT = 0x03;

        public const byte EE_CONFIG_SENSOR_ANALOG = 0x04;

        public const byte EE_CONFIG_SENSOR_GPRS = 0x05;
        public const byte EE_CONFIG_SENSOR_FREQ = 0x06;
        public const byte EE_CONFIG_SENSOR_EX_ADC = 0x07;
        public const byte EE_CONFIG_SENSOR_STATUS = 0x08;
        public const byte EE_CONFIG_SENSOR_ANEMOMETER = 0x0A;

        public const byte EE_ALARM_DISABLE = 0x00;
        public const byte EE_ALARM_1 = 0x01;
        public const byte EE_ALARM_2 = 0x02;
        public const byte EE_ALARM_3 = 0x03;

        /// <summary>
        /// Written to both words of a disabled threshold. ReadAlarm tests only the first of the two
        /// words.
        /// </summary>
        public const UInt16 EE_ALARM_THRESHOLD_OFF = 0xFFFF;
        public const UInt16 EE_SIM_PIN_OFF = 0xFFFF;

        public const byte EE_CONFIG_TIME_1 = 0x01;
        public const byte EE_CONFIG_TIME_2 = 0x02;
        public const byte EE_CONFIG_TIME_5 = 0x03;
        public const byte EE_CONFIG_TIME_10 = 0x04;
        public const byte EE_CONFIG_TIME_15 = 0x05;
        public const byte EE_CONFIG_TIME_30 = 0x06;
        public const byte EE_CONFIG_TIME_60 = 0x07;
        public const byte EE_CONFIG_TIME_120 = 0x08;
        public const byte EE_CONFIG_TIME_240 = 0x09;
        public const byte EE_CONFIG_TIME_720 = 0x0A;
        public const byte EE_CONFIG_TIME_1440 = 0x0B;

        /// <summary>
        /// These codes run 0x00..0x0D, so they fit the four-bit baud field of EE_MODBUS_CONF.
        /// </summary>
        public const byte EE_MODBUS_BAUDRATE_600 = 0x00;
        public const byte EE_MODBUS_BAUDRATE_1200 = 0x01;
        public const byte EE_MODBUS_BAUDRATE_2400 = 0x02;
        public const byte EE_MODBUS_BAUDRATE_4800 = 0x03;
        public const byte EE_MODBUS_BAUDRATE_9600 = 0x04;
        public const byte EE_MODBUS_BAUDRATE_14400 = 0x05;
        public const byte EE_MODBUS_BAUDRATE_19200 = 0x06;
        public const byte EE_MODBUS_BAUDRATE_28800 = 0x07;
        public const byte EE_MODBUS_BAUDRATE_38400 = 0x08;
        public const byte EE_MODBUS_BAUDRATE_56000 = 0x09;
        public const byte EE_MODBUS_BAUDRATE_57600 = 0x0A;
        public const byte EE_MODBUS_BAUDRATE_115200 = 0x0B;
        public const byte EE_MODBUS_BAUDRATE_128000 = 0x0C;
        public const byte EE_MODBUS_BAUDRATE_256000 = 0x0D;

        /// <summary>
        /// Values 0..2 fit the two-bit parity field at bits 4-5 of EE_MODBUS_CONF.
        /// </summary>
        public const byte EE_MODBUS_PARITY_NONE = 0x00;
        public const byte EE_MODBUS_PARITY_ODD = 0x01;
        public const byte EE_MODBUS_PARITY_EVEN = 0x02;

        /// <summary>
        /// Values 0..2 fit the two-bit stop-bit field at bits 6-7 of EE_MODBUS_CONF.
        /// </summary>
        public const byte EE_MODBUS_STOPBIT_1 = 0x00;
        public const byte EE_MODBUS_STOPBIT_1_5 = 0x01;
        public const byte EE_MODBUS_STOPBIT_2 = 0x02;

        public const byte EE_MODBUS_REG_UINT = 0x00;
        public const byte EE_MODBUS_REG_INT = 0x01;
        public const byte EE_MODBUS_REG_FLOAT = 0x02;
        public const byte EE_MODBUS_REG_UINT32 = 0x03;
        public const byte EE_MODBUS_REG_INT32 = 0x04;

        /// <summary>
        /// Each flag is a single bit, so several can be combined with OR in one UInt16.
        /// </summary>
        public const UInt16 EE_CHECKBOX_FLAG_ANALOG1 = 0x0001;
        public const UInt16 EE_CHECKBOX_FLAG_ANALOG2 = 0x0002;
        public const UInt16 EE_CHECKBOX_FLAG_ANALOG3 = 0x0004;
        public const UInt16 EE_CHECKBOX_FLAG_ANALOG4 = 0x0008;
        public const UInt16 EE_CHECKBOX_FLAG_ANALOG5 = 0x0010;
        public const UInt16 EE_CHECKBOX_FLAG_ANALOG6 = 0x0020;
        public const UInt16 EE_CHECKBOX_FLAG_ANALOG7 = 0x0040;
        public const UInt16 EE_CHECKBOX_FLAG_ANALOG8 = 0x0080;
        public const UInt16 EE_CHECKBOX_FLAG_GPRS = 0x0100;
        public const UInt16 EE_CHECKBOX_FLAG_RECONFIG = 0x0200;

        public const byte EE_PT100_CH5 = 0x01;
        public const byte EE_PT100_CH6 = 0x02;
        public const byte EE_PT100_CH7 = 0x03;
        public const byte EE_PT100_CH8 = 0x04;

        /// <summary>
        /// Passed as sdi to WriteSDI or ReadSDI, these values select word pairs from 1092/1093 for
        /// A up to 1106/1107 for H.
        /// </summary>
        public const byte EE_SDI_A = 0x00;
        public const byte EE_SDI_B = 0x01;
        public const byte EE_SDI_C = 0x02;
        public const byte EE_SDI_D = 0x03;
        public const byte EE_SDI_E = 0x04;
        public const byte EE_SDI_F = 0x05;
        public const byte EE_SDI_G = 0x06;
        public const byte EE_SDI_H = 0x07;

        public const byte EE_SDI_PROTOCOL_M = 0x00;
        public const byte EE_SDI_PROTOCOL_C = 0x01;

        /** bools set banks */
        enum AnalogKey
        {
            /// <summary>
            /// Bits 0-7 are the A keys and bits 8-15 the B keys of the UInt16 key register. Each
            /// analog channel owns one A bit and one B bit.
            /// </summary>
            A1 = 0, A2 = 1, A3 = 2, A4 = 3, A5 = 4, A6 = 5, A7 = 6, A8 = 7,
            B1 = 8, B2 = 9, B3 = 10, B4 = 11, B5 = 12, B6 = 13, B7 = 14, B8 = 15,
        }
        /// <summary>
        /// Encodes option for a channel as two bits: 0 sets A and clears B, 1 clears both, 2 clears
        /// A and sets B. Any other option leaves Keys unchanged. Example: channel 1 with option 2
        /// clears bit 7 and sets bit 15, so 0x0080 becomes 0x8000.
        /// </summary>
        public static void SetAnalogKey(byte channel, byte option, ref UInt16 Keys) //-> En Register Keys sacar id analog_key y a[8]        
        {
            AnalogKey KeyA = AnalogKey.A1;
            AnalogKey KeyB = AnalogKey.A1;

            get_keys_with_channel(channel, ref KeyA, ref KeyB);

            switch (option)
            {
                case 0:
                    set_analog_key(KeyA, true, ref Keys);
                    set_analog_key(KeyB, false, ref Keys);
                    break;
                case 1:
                    set_analog_key(KeyA, false, ref Keys);
                    set_analog_key(KeyB, false, ref Keys);
                    break;
                case 2:
                    set_analog_key(KeyA, false, ref Keys);
                    set_analog_key(KeyB, true, ref Keys);
                    break;
            }
        }

        /// <summary>
        /// Reverses SetAnalogKey: A set gives 0, both clear gives 1, and only B set gives 2. The
        /// state with A and B both set, which SetAnalogKey never produces, reads as 0 because A is
        /// checked first.
        /// </summary>
        public static byte GetOptionWithKey(byte channel, UInt16 Keys)
        {
            AnalogKey KeyA = AnalogKey.A1;
            AnalogKey KeyB = AnalogKey.A1;

            get_keys_with_channel(channel, ref KeyA, ref KeyB);

            Boolean a = get_analog_key(KeyA, Keys);  //a -> analog a cada canal y option 
            Boolean b = get_analog_key(KeyB, Keys);  //b->digital 01 0
            if (a == true)
            {
                return 0;
            }
            if ((b == false))
            {
                return 1;
            }

            else
            {
                return 2;
            }

        }

        //Write variables in the eeprom
        private Boolean eeprom_writevariable(UInt16 addr, UInt16 data)
        {
            // Valid addresses are 1..2999, and anything else returns false. No helper ever writes
            // word 0, although the block, stream and file methods still carry it.
            if (addr > 0 && addr < 3000) { eeprom[addr] = data; }
            else { return false; }
            return true;
        }

        /// <summary>
        /// The byte widens to a full word, so the high byte of the target word is cleared.
        /// </summary>
        private Boolean eeprom_writevariable(UInt16 addr, byte data)
        {
            if (addr > 0 && addr < 3000) { eeprom[addr] = data; }
            else { return false; }
            return true;
        }

        /// <summary>
        /// Stores the IEEE single as its low word at addr and its high word at addr+1, taking the
        /// bytes in host order from BitConverter. Example: 1.0f is 0x3F800000, giving 0x0000 at
        /// addr and 0x3F80 at addr+1.
        /// </summary>
        private Boolean eeprom_writevariable(UInt16 addr, float data)
        {
            if (addr > 0 && addr < 3000)
            {
                Byte[] bar = BitConverter.GetBytes(data);
                UInt16 b0 = (UInt16)((bar[3] << 8) + bar[2]);
                UInt16 b1 = (UInt16)((bar[1] << 8) + bar[0]);

                eeprom[addr] = b1;
                eeprom[addr + 1] = b0;
            }
            else { return false; }
            return true;
        }

        //Read variables in the eeprom
        private Boolean eeprom_readvariable(UInt16 addr, ref UInt16 data_out)
        {
            if (addr > 0 && addr < 3000) { data_out = eeprom[addr]; }
            else { return false; }
            return true;

        }

        /// <summary>
        /// Keeps only the low byte of the word. ReadFTP and ReadSDI rely on this to take the low
        /// byte of a packed word.
        /// </summary>
        private Boolean eeprom_readvariable(UInt16 addr, ref byte data_out)
        {
            if (addr > 0 && addr < 3000) { data_out = (byte)eeprom[addr]; }
            else { return false; }
            return true;
        }

        /// <summary>
        /// Rebuilds the float from two words, low half first, to mirror eeprom_writevariable for
        /// floats.
        /// </summary>
        private Boolean eeprom_readvariable(UInt16 addr, ref float bfloat)
        {
            // Reads addr and addr+1, so a float spans two consecutive words, laid out the same way
            // the float writer stores them.
            if (addr > 0 && addr < 3000)
            {
                UInt16 raw32bits_0 = eeprom[addr];
                UInt16 raw32bits_1 = eeprom[addr + 1];

                byte[] bar = new Byte[4];

                //Split variable into array of 8bits
                byte[] bar1 = BitConverter.GetBytes(raw32bits_0);
                bar[0] = bar1[0];
                bar[1] = bar1[1];

                bar1 = BitConverter.GetBytes(raw32bits_1);
                bar[3] = bar1[1];
                bar[2] = bar1[0];

                //Convert into a float
                bfloat = BitConverter.ToSingle(bar, 0);
                // Rounds the value to five decimals by formatting and reparsing in the current
                // culture; for example, 0.1234567 becomes 0.12346. If parsing fails, TryParse
                // leaves 0.
                Single.TryParse(bfloat.ToString("0.00000"), out bfloat);
            }
            else { return false; }
            return true;
        }

        /// <summary>
        /// Packs ASCII bytes two per word, low byte first, then a zero terminator, writing at most
        /// max_len bytes rounded down to even. Null text returns false with nothing written, and
        /// characters outside ASCII become '?' under Encoding.ASCII.
        /// </summary>
        private Boolean eeprom_writestring(String txt, UInt16 addr, UInt16 max_len)
        {
            if (txt != null)
            {
                byte[] cmd = Encoding.ASCII.GetBytes(txt);
                byte[] cmd2 = new byte[cmd.Length + 1];
                cmd.CopyTo(cmd2, 0);
                cmd2[cmd.Length] = 0x00;
                // Only whole words are written, so an odd limit drops to even; a limit of 1 writes
                // nothing and still returns true.
                if (max_len % 2 != 0)
                {
                    max_len -= 1;
                }
                int i = 0;
                // Trace for "ABC" with limit 20: word 1 is 'A' | 'B' << 8, word 2 is 'C' with a
                // zero high byte, and then the loop stops. For "ABCD" a third, all-zero word holds
                // the terminator. A string of max_len bytes or more fills the field and gets no
                // terminator.
                while (max_len > 1)
                {
                    UInt16 data = cmd2[i];
                    if (cmd2[i] != 0x00)
                    {
                        i++;
                        data |= (UInt16)(cmd2[i] << 8);
                        // A zero high byte means the terminator was packed here. Setting max_len
                        // to 2 lets the decrement below end the loop after this write.
                        if (cmd2[i] == 0x00)
                        {
                            max_len = 2; //finish loop
                        }
                    }
                    else { max_len = 2; }
                    // Words past the terminator keep their old contents. eeprom_readstring stops
                    // at the first zero byte, so those words stay hidden.
                    if (!eeprom_writevariable(addr++, data)) { return false; }
                    i++;
                    max_len -= 2;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads words from addr until a zero byte appears or max_len bytes are collected, then
        /// returns the bytes before the first zero as ASCII. On a refused address it returns false
        /// and leaves txt unchanged. Because the counters are bytes, max_len is expected to stay
        /// below 256; callers here pass at most 80.
        /// </summary>
        private Boolean eeprom_readstring(ref String txt, UInt16 addr, UInt16 max_len)
        {
            Byte i, j;
            UInt16 data = 0;
            UInt16 max = max_len;

            byte[] cmd = new byte[max_len];
            for (j = 0; j < max_len; j++) { cmd[j] = 0; }

            byte k = 0;
            while (max_len > 1)
            {
                if (!eeprom_readvariable(addr, ref data)) { return false; }
                cmd[k++] = (byte)((data & 0xFF));
                cmd[k] = (byte)((data >> 8));
                // Stops as soon as either byte of the word is zero, so the word holding the
                // terminator is the last one read.
                if (cmd[k - 1] == 0 || cmd[k] == 0) { break; }
                k++; addr++;
                max_len -= 2;
            }

            // If no zero was seen, i runs to max and the whole buffer becomes the string. This
            // matches a field the writer filled to its limit without a terminator.
            for (i = 0; i < max; i++)
            {
                if (cmd[i] == 0x00) { break; }
            }
            txt = Encoding.ASCII.GetString(cmd, 0, i);
            return true;
        }

        /// <summary>
        /// Assembles four bytes into a UInt32 with b0 as the least significant byte, the order
        /// BitConverter produces on little-endian hosts.
        /// </summary>
        static UInt32 GetBits(Byte b0, Byte b1, Byte b2, Byte b3)
        {
            return (UInt32)(b0 | b1 << 8 | b2 << 16 | b3 << 24);
        }

        static UInt32 GetBits(byte[] b)
        {
            return GetBits(b[0], b[1], b[2], b[3]);
        }

        /// <summary>
        /// Reads four bytes starting at offset. The converters use offset 4 to look at the upper
        /// half of a double.
        /// </summary>
        static UInt32 GetBits(byte[] b, byte offset)
        {
            return GetBits(b[offset], b[1 + offset], b[2 + offset], b[3 + offset]);
        }

        /***************************************************
         * Funcions to work with HYDROCOM
         * 
         * Read comannds
         * Write comands
         * Enable/Disable functions
         * 
         ***************************************************/
        private static UInt16 get_slot_vir_addr(Byte nr_slot)
        {
            // Slot n maps to 2 + 25(n - 1), so slot 1 is word 2 and slot 2 is word 27.
            // Out-of-range slots return 1, the EE_DEV_ID address, which callers treat as the error
            // value.
            if ((nr_slot < 1) || (nr_slot > Consts.MAX_CHANNEL)) { return 1; }

            else { return (ushort)(25 * (nr_slot - 1) + EE_SLOT1); }
        }

        private static void set_analog_key(AnalogKey key, Boolean value, ref UInt16 reg_keys)
        {
            // Sets or clears the single bit whose number is the enum value, keeping all other
            // bits.
            if (value) { reg_keys = (UInt16)(reg_keys | (UInt16)(1 << (byte)(key))); }
            else { reg_keys = (UInt16)(reg_keys & (UInt16)((~(1 << (byte)(key))))); }
        }
        private static Boolean get_analog_key(AnalogKey key, UInt16 reg_keys)
        {
            byte numbit = (byte)(key);

            if (((reg_keys & (1 << numbit)) >> numbit) == 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Channels 1..4 use bits 7, 6, 5, 4 for A and 15, 14, 13, 12 for B; channels 5..8 use bits
        /// 0..3 and 8..11. For any other channel both keys stay A1. SetAnalogKey then acts twice on
        /// bit 0, and GetOptionWithKey reads bit 0 twice.
        /// </summary>
        private static void get_keys_with_channel(byte channel, ref AnalogKey KeyA, ref AnalogKey KeyB)
        {
            switch (channel)
            {
                case 1:
                    KeyA = AnalogKey.A8;
                    KeyB = AnalogKey.B8;
                    break;
                case 2:
                    KeyA = AnalogKey.A7;
                    KeyB = AnalogKey.B7;
                    break;
                case 3:
                    KeyA = AnalogKey.A6;
                    KeyB = AnalogKey.B6;
                    break;
                case 4:
                    KeyA = AnalogKey.A5;
                    KeyB = AnalogKey.B5;
                    break;
                case 5:
                    KeyA = AnalogKey.A1;
                    KeyB = AnalogKey.B1;
                    break;
                case 6:
                    KeyA = AnalogKey.A2;
                    KeyB = AnalogKey.B2;
                    break;
                case 7:
                    KeyA = AnalogKey.A3;
                    KeyB = AnalogKey.B3;
                    break;
                case 8:
                    KeyA = AnalogKey.A4;
                    KeyB = AnalogKey.B4;
                    break;
            }
        }

        /// <summary>
        /// Converts a single-precision float to IEEE half precision and stores the 16 bits in
        /// target. It returns false on success, and true only when the host's double layout is not
        /// little-endian, in which case target is untouched. Example: -2.5f (0xC0200000) has sign
        /// 0x8000, rebiased exponent 16 giving 0x4000 and mantissa 0x100, which yields 0xC100.
        /// </summary>
        public static Boolean float_to_half(ref UInt16 target, float source)
        {
            UInt16 o;
            UInt32 num = (GetBits(BitConverter.GetBytes(source)));

            Byte i = 0;
            Int32 isLittleEndian = 1;
            // isLittleEndian is fixed at 1, so the byte-order check always runs.
            if (isLittleEndian == 1)                    // Motorola vs. Intel
            {
                Byte[] bar = BitConverter.GetBytes(1.0);  // on Intel processors it is little endian
                // Byte 0 of 1.0 as a double is 0 in either byte order, so i always becomes 4. The
                // test below then compares bytes 4..7 with 0x3FF00000, which only a little-endian
                // layout matches.
                if (bar[0] != 1) { i += 4; }			    // 00 00 00 00 00 00 F0 3F

                if (GetBits(bar, i) != 0x3FF00000) { return true; }
            }
            /*
             * Mask magnitude bits and handle trivial cases first, these bits are all 0
             */
            uint value = num;		//value trae el valor float a runkear
            // Both zeros keep only their sign: +0 gives 0x0000 and -0 gives 0x8000.
            if ((value & 0x7fffffff) == 0)
            {
                o = (UInt16)(value >> 16);
            }
            else
            {  //(@)"Significant" bits (bit that represent the value in a flot.) Means normal (int or float) non-zero numbers
                /* Get sign, exponent, and mantissa bits from float as separate values */
                uint sign = value & 0x80000000;				            /* sign   < 8 000000> 1 001 100 111 00000000000000000000
                                                                         * exp    < 7f800000> 0 000 000 000 11111111000000000000000*/
                uint exp = value & 0x7f800000;				            /* mantis < 007fffff> 0 000 000 000 00000000111111111111111*/
                uint mant = value & 0x007fffff;

                // A zero exponent with a non-zero mantissa is a float subnormal, far below the
                // half range, so it becomes a signed zero.
                if (exp == 0)
                {
                    o = (UInt16)(sign >> 16);	//Cero
                }
                else if (exp == 0x7f800000)          //0,111,1111,1000, ... ,000 -> Significa que es una numero muy grande, por eso se manda como NAN(Nos es un numero)
                {
                    // Infinity keeps its sign as 0x7C00 or 0xFC00. Every NaN becomes 0xFE00 and
                    // loses its sign.
                    if (mant == 0)
                    {
                        o = (UInt16)(sign >> 16 | 0x7C00);
                    }
                    else
                    {
                        o = (UInt16)(0xFE00);             //Not a number
                    }
                }
                else
                {
                    /* Convert the exponent from floating-point (bias 127) to half-precision (bias 15) */
                    UInt16 hsign, hexp;
                    hsign = (UInt16)(sign >> 16);
                    // Rebiases the exponent. Example: 1.0f has stored exponent 127, which gives
                    // 127 - 127 + 15 = 15, the half bias, so 1.0f turns into 0x3C00.
                    Int32 expo = ((Int32)(exp >> 23)) - 127 + 15;
                    // A rebiased exponent of 31 or more has no finite half encoding, so the value
                    // saturates to signed infinity. Example: 100000f has exponent 16, which gives
                    // 31 here.
                    if (expo >= 0x1f)
                    {
                        o = (UInt16)((sign >> 16) | 0x7C00);   //InfinityMaxPositiveValue
                    }
                    else if (expo <= 0)
                    {
                        UInt16 hmant;
                        // Below the normal half range the result is a half subnormal. A shift of
                        // more than 24 places moves every mantissa bit out, so the result is zero
                        // with the sign kept.
                        if (14 - expo > 24)
                        {
                            hmant = 0x0;             /* Will round to zero anyway */
                        }
                        else
                        {
                            mant = mant | 0x800000;  /* set "1" bit first */
                            // Restoring the implicit 1 and shifting by 14 - expo gives the
                            // subnormal mantissa. Example: 2^-20 has expo -5, so the shift is 19
                            // and hmant = 0x800000 >> 19 = 0x10; 16 × 2^-24 equals 2^-20.
                            hmant = (UInt16)(mant >> (14 - expo));

                            // Bit 13 - expo is the first bit shifted out, and when it is set the
                            // result rounds up.
                            if ((mant >> (13 - expo) & 1) > 0)
                            {
                                ++hmant;
                            }
                        }
                        o = (UInt16)(hsign | hmant);
                    }
                    else
                    {
                        hexp = (UInt16)(expo << 10);
                        UInt16 hmant = (UInt16)(mant >> 13);
                        // Bit 12 is the highest of the 13 dropped mantissa bits, and adding 1
                        // after the OR rounds up. A carry out of the mantissa moves into the
                        // exponent, reaching 0x7C00 at the top of the range.
                        if ((mant & 0x00001000) > 0)
                        {
                            o = ((UInt16)((hsign | hexp | hmant) + 1));
                        }
                        else
                        {
                            o = ((UInt16)(hsign | hexp | hmant));
                        }
                    }
                }
            }
            target = o;
            return false;
        }

        /// <summary>
        /// Expands a half-precision value into a float stored in target. Like float_to_half it
        /// returns false on success, and true when the host's double layout is not little-endian,
        /// leaving target unchanged. Example: 0x3C00 has exponent 15, rebiased to 127, which gives
        /// 0x3F800000, that is 1.0f.
        /// </summary>
        public static Boolean half_to_float(ref float target, UInt16 source)
        {
            uint sourced = source;
            uint o;
            byte i = 0;
            /* Detect the endieness of floats */
            int isLittleEndian = 1;
            if (isLittleEndian == 1)
            {
                byte[] bar = BitConverter.GetBytes(1.0);  // on Intel processors it is little endian
                if (bar[0] != 1) { i += 4; }            //Float in PC

                if (GetBits(bar, i) != 0x3FF00000) { return true; }
            }
            UInt16 value = (UInt16)(sourced);
            // Signed zeros map straight across: 0x8000 becomes 0x80000000, -0.0f.
            if ((value & 0x7fff) == 0)              //Verificar los números de 16 bits, eliminar el primer bit, que representa el signo
            {
                o = (uint)value << 16;  //Igual a 0   0x0000
            }
            else
            {
                UInt16 sign = (UInt16)(value & 0x8000);     // numero con signo expo shf left 10 bits to multiply by tens             numero con signo
                UInt16 exp = (UInt16)(value & 0x7c00);     //  pattern:1111 1000 0000 0000   all bits shit, mode bits                   numero sin signo en 32bits
                UInt16 mant = (UInt16)(value & 0x03FF);    //_________________________________________________________________Mult por 1024, depende de ella el valor
                // For a half subnormal, the mantissa is shifted left until its bit 10 appears,
                // with the shifts counted in exp0, and the float exponent is lowered by that
                // count. Example: 0x0001 needs ten shifts, so exp0 is 9 and the float exponent is
                // 112 - 9 = 103 with mantissa 0, giving 2^-24, the smallest half subnormal.
                if (exp == 0)
                {/* exponent==0, mantissa!=0,bit escondido es 0 */
                    int exp0 = -1;
                    do
                    {
                        exp0++;
                        mant <<= 1;
                    } while ((mant & 0x400) == 0);

                    int sign16 = sign << 16;
                    // Shifts bind looser than additions in C#, so the whole sum is shifted into
                    // bits 23..30.
                    uint exp32 = (uint)((exp >> 10) - 15 + 127 - exp0 << 23);
                    uint mant32 = (uint)(((mant & 0x3ff)) << 13);

                    o = (uint)(sign16 | exp32 | mant32);
                }
                /* Exponent==0x1F means infinity or not-a-number mean error number*/
                else if (exp == 0x7C00)
                {
                    // A half infinity keeps its sign, and every half NaN becomes the fixed pattern
                    // 0xFFC00000.
                    if (mant == 0)
                    {                   //Inf value
                        o = ((uint)sign << 16 | 0x7f800000);
                    }
                    else
                    {                   //negative value error
                        o = (0xffc00000);
                    }
                }
                else
                {
                    int sign16 = sign << 16;
                    // For a normal half, adding 127 - 15 = 112 to the exponent and moving the ten
                    // mantissa bits to the top of the 23-bit field is exact, so no rounding is
                    // needed.
                    uint exp32 = (uint)((exp >> 10) - 15 + 127 << 23);
                    uint mant32 = (uint)(mant << 13);

                    o = (uint)(sign16 | exp32 | mant32);
                }

            }
            Byte[] result = BitConverter.GetBytes(o);
            target = BitConverter.ToSingle(result, 0);
            return false;
        }

        /// <summary>
        /// The image size in bytes, that is 1162 words, which equals EE_MAX times 2. Block counts
        /// and the serial buffer all derive from this value.
        /// </summary>
        public uint SIZE_EEPROM
        {
            get
            {
                return EE_MAX * 2;
            }
        }

        /// <summary>
        /// 2324 / 64 = 36 with 20 bytes left over, so there are 37 blocks. The last block is the
        /// short one.
        /// </summary>
        public uint PARTS64_EEPROM
        {
            get
            {
                uint parts = SIZE_EEPROM / 64;
                if (SIZE_EEPROM % 64 != 0) { parts++; }
                return parts;
            }
        }

        /// <summary>
        /// 2324 / 32 = 72 with 20 bytes left over, so there are 73 blocks.
        /// </summary>
        public uint PARTS32_EEPROM
        {
            get
            {
                uint parts = SIZE_EEPROM / 32;
                if (SIZE_EEPROM % 32 != 0) { parts++; }
                return parts;
            }
        }

        /// <summary>
        /// Block k of 64 bytes covers words 32k..32k+31, low byte first. The last block (index 36)
        /// holds only 20 bytes, which are words 1152..1161.
        /// </summary>
        public byte[] getPartEeprom(int part64)
        {
            byte[] block;
            int j = 0;
            // Every block before the last is a full 64 bytes, with block k reading words
            // 32k..32k+31; valid indexes are 0..36. One read block covers the same words as write
            // blocks 2k and 2k+1. Example: read block 3 is words 96..127, the same as write blocks
            // 6 and 7.
            if (part64 < (PARTS64_EEPROM - 1))
            {
                block = new Byte[64];
                for (int i = 0; i < 64;)
                {
                    block[i] |= (byte)(eeprom[(part64 * 32) + j] & 0x00FF);
                    block[i + 1] |= (byte)((eeprom[(part64 * 32) + j] & 0xFF00) >> 8);
                    i += 2;
                    j++;
                }
            }
            else
            {
                // realSize is SIZE_EEPROM % 64, which is 20 bytes for the current EE_MAX, so only
                // words inside the image are read.
                uint realSize = SIZE_EEPROM % 64;
                block = new Byte[realSize];
                for (int i = 0; i < realSize;)
                {
                    block[i] |= (byte)(eeprom[(part64 * 32) + j] & 0x00FF);
                    block[i + 1] |= (byte)((eeprom[(part64 * 32) + j] & 0xFF00) >> 8);
                    i += 2;
                    j++;
                }
            }
            return block;
        }

        /// <summary>
        /// Block k of 32 bytes fills words 16k..16k+15. For the last block (index 72), only 20
        /// bytes are read, filling words 1152..1161. data32 must hold at least that many bytes.
        /// </summary>
        public bool setPartEeprom(byte[] data32, int part32)
        {
            int j = 0;
            // Uses the same split as getPartEeprom but with 16 words per block; each byte pair
            // becomes one word, low byte first. It returns true whenever it returns normally. A
            // data32 shorter than the block throws IndexOutOfRangeException.
            if (part32 < (PARTS32_EEPROM - 1))
            {
                for (int i = 0; i < 32;)
                {
                    eeprom[(part32 * 16) + j] = (UInt16)(data32[i + 1] << 8 | data32[i]);
                    i += 2;
                    j++;
                }
            }
            else
            {
                uint realSize = SIZE_EEPROM % 32;
                for (int i = 0; i < realSize;)
                {
                    eeprom[(part32 * 16) + j] = (UInt16)(data32[i + 1] << 8 | data32[i]);
                    i += 2;
                    j++;
                }
            }
            return true;
        }
        /// <summary>
        /// Writes the type as the entire word 1, so the version nibbles that ReadVer decodes from
        /// bits 4-15 become zero.
        /// </summary>
        public bool WriteDevType(byte type)
        {
            if (!eeprom_writevariable(EE_DEV_ID, type)) { return false; }
            return true;
        }

        /// <summary>
        /// Writes one slot's 25-word record. alarm must be 0..3, precision 0..15 and f_time 0..15
        /// to read back unchanged, since ReadSlot keeps bits 14-15, 4-7 and 0-3. An out-of-range
        /// slot, alarm above 3 or null title returns false before anything is written. A failure
        /// after the title leaves the earlier fields written.
        /// </summary>
        public Boolean WriteSlot(byte slot, string title, string unit, byte alarm, byte par, byte sensor, byte precision, byte f_time, float a, float b, float x1, float x2)
        {
            UInt16 addr, data = 0;

            // A blank unit is stored as an empty string, that is one zero word at +16, and the
            // event is logged to the console.
            if (String.IsNullOrWhiteSpace(unit))
            {
                unit = "";
                Console.WriteLine("{0} null w unicie", slot);
            }
            addr = get_slot_vir_addr(slot);
            if (addr == EE_DEV_ID) { return false; }      //Error check
            if (alarm > EE_ALARM_3) { return false; }

            // En alarmas para acceder los varios bits se le puede dar valores dentro del hydrocom con estos enums
            data = (UInt16)((alarm) << 14 | precision << 4 | f_time);

            // reg of the hydrocom
            if (!eeprom_writestring(title, addr, EE_SLOT_TITLE_LEN)) { return false; }
            // The unit field is 10 bytes, words +16..+20, ending just before x1 at +21.
            if (!eeprom_writestring(unit, (UInt16)(addr + 16), (1 + 10 - 1))) { return false; }
            // Example: alarm 2, precision 3 and f_time 7 pack as 0x8000 | 0x30 | 0x7 = 0x8037.
            if (!eeprom_writevariable((UInt16)(addr + 10), data)) { return false; }

            // par goes in the high byte and sensor in the low byte of word +15.
            data = (UInt16)(par << 8 | sensor);
            if (!eeprom_writevariable((UInt16)(addr + 15), data)) { return false; }

            // Each float takes two words, so a fills +11..+12 and b fills +13..+14.
            if (!eeprom_writevariable((UInt16)(addr + 11), a)) { return false; }
            if (!eeprom_writevariable((UInt16)(addr + 13), b)) { return false; }

            if (!eeprom_writevariable((UInt16)(addr + 21), x1)) { return false; }
            if (!eeprom_writevariable((UInt16)(addr + 23), x2)) { return false; }

            return true;
        }

        /// <summary>
        /// normal fills the low byte and alarm the high byte of EE_SENDTIME, so each must be
        /// 0..255.
        /// </summary>
        public Boolean WriteSendTime(byte normal, byte alarm)
        {
            UInt16 data = (UInt16)(normal | (alarm << 8));

            if (!eeprom_writevariable(EE_SENDTIME, data)) { return false; }

            return true;
        }

        /// <summary>
        /// Slot 1 writes words 1110 and 1111, and slot 26 writes 1160 and 1161. Only slots 1..26
        /// stay inside the EE_MAX image.
        /// </summary>
        public Boolean WriteHourSamplingTime(byte slot, UInt16 part1, UInt16 part2)
        {
            UInt16 EE_SLOT_X = (UInt16)(EE_HOUR_SLOT_1 + ((slot - 1) * 2));

            if (!eeprom_writevariable(EE_SLOT_X, part1)) { return false; }

            if (!eeprom_writevariable((UInt16)(EE_SLOT_X + 1), part2)) { return false; }

            return true;
        }

        /// <summary>
        /// The offset is stored as one word at 751, exactly as given.
        /// </summary>
        public Boolean WriteSendOffset(UInt16 offset)
        {
            if (!eeprom_writevariable(EE_SENDOFFSET, offset)) { return false; }
            return true;
        }

        /// <summary>
        /// The time is stored as one word at 752.
        /// </summary>
        public Boolean WriteStabilization(UInt16 time)
        {
            if (!eeprom_writevariable(EE_STABTIME, time)) { return false; }
            return true;
        }

        /// <summary>
        /// alarm must be 1..3. An enabled threshold is stored as a float in two words. A disabled
        /// one has both words set to 0xFFFF, which ReadAlarm recognises by the first word.
        /// </summary>
        public Boolean WriteAlarm(byte alarm, float up, float down, Boolean isup, Boolean isdown)
        {
            if ((alarm > EE_ALARM_3) || (alarm < EE_ALARM_1)) { return false; }

            // Example: alarm 2 gives 669 + 8 - 4 = 673, matching EE_ALARM2_UP. Down always takes
            // the two words after up.
            UInt16 EE_ALARM_X_UP = (UInt16)((EE_ALARM1_UP) + (alarm * 4) - 4);

            if (isup)
            {
                if (!eeprom_writevariable(EE_ALARM_X_UP, up)) { return false; }
            }
            else
            {
                if (!eeprom_writevariable(EE_ALARM_X_UP, EE_ALARM_THRESHOLD_OFF)) { return false; }
                if (!eeprom_writevariable((UInt16)(EE_ALARM_X_UP + 1), EE_ALARM_THRESHOLD_OFF)) { return false; }
            }
            if (isdown)
            {
                if (!eeprom_writevariable((UInt16)(EE_ALARM_X_UP + 2), down)) { return false; }
            }
            else
            {
                if (!eeprom_writevariable((UInt16)(EE_ALARM_X_UP + 2), EE_ALARM_THRESHOLD_OFF)) { return false; }
                if (!eeprom_writevariable((UInt16)(EE_ALARM_X_UP + 3), EE_ALARM_THRESHOLD_OFF)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Writes the three strings, the port and the packed flag word, in that order. A null
        /// string stops the method before later fields are written. sftp and activeFtp should each
        /// be 0 or 1, since the flags are combined with OR and ReadFTP reads only bits 0 and 1.
        /// </summary>
        public Boolean WriteFTP(String user, String pass, String url, UInt16 port, Byte sftp, Byte activeFtp)
        {
            int flags = 0;

            if (!eeprom_writestring(user, EE_FTP_USER, EE_FTP_LEN)) { return false; }

            if (!eeprom_writestring(pass, EE_FTP_PASS, EE_FTP_LEN)) { return false; }

            if (!eeprom_writestring(url, EE_FTP_URL, EE_URL_LEN)) { return false; }

            if (!eeprom_writevariable(EE_FTP_PORT, port)) { return false; }

            // Example: sftp 1 and activeFtp 1 give 0x0003.
            flags = sftp | (activeFtp << 1);

            if (!eeprom_writevariable(EE_FLAG_SFTP, (UInt16)flags))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// time_s goes in the low byte and trials in the high byte; ReadParConnection splits them
        /// the same way.
        /// </summary>
        public Boolean WriteParConnection(Byte trials, Byte time_s)
        {

            UInt16 data = (UInt16)(time_s | (trials << 8));

            if (!eeprom_writevariable(EE_FTP_TRY_CON, data)) { return false; }

            return true;
        }

        /// <summary>
        /// Stores up to 20 bytes at 652. A longer serial is cut to 20 bytes with no terminator.
        /// </summary>
        public Boolean WriteSerial(String serial)
        {
            if (!eeprom_writestring(serial, EE_SERIAL, EE_SERIAL_LEN)) { return false; }
            return true;
        }

        /// <summary>
        /// Uses the same field as WriteSerial, so whichever of the two runs last decides what
        /// ReadSerial returns.
        /// </summary>
        public Boolean WriteDeviceName(String deviceName)
        {
            if (!eeprom_writestring(deviceName, EE_SERIAL, EE_SERIAL_LEN)) { return false; }
            return true;
        }

        /// <summary>
        /// The array needs at least two entries, each 0..255: entry 0 becomes the high byte and
        /// entry 1 the low byte. Example: {2, 30} is stored as 0x021E.
        /// </summary>
        public Boolean WriteReconfigruationTime(int[] reconfigurationTime)
        {
            UInt16 data = (UInt16)(reconfigurationTime[1] | (reconfigurationTime[0] << 8));
            if (!eeprom_writevariable(EE_RCONFIGURATION_TIME, data)) { return false; }
            return true;
        }

        /// <summary>
        /// Without a PIN the word becomes 0xFFFF, so a real PIN of 65535 cannot be told apart from
        /// no PIN when read back.
        /// </summary>
        public Boolean WriteSIMPin(UInt16 pin, Boolean pinis)
        {
            if (pinis)
            {
                if (!eeprom_writevariable(EE_SIM_PIN, pin)) { return false; }
            }
            else
            {
                if (!eeprom_writevariable(EE_SIM_PIN, EE_SIM_PIN_OFF)) { return false; }
            }

            return true;
        }

        public Boolean WriteCSMS(String csms)
        {
            if (!eeprom_writestring(csms, EE_SIM_CSMS, EE_SIM_CSMS_LEN)) { return false; }
            return true;
        }

        /// <summary>
        /// All three strings use the 30-byte length. The user name goes to 852, after the SMS and
        /// Modbus words, not next to login and password.
        /// </summary>
        public Boolean WriteAPN(String login, String apnUserName, String pass)
        {
            if (!eeprom_writestring(login, EE_FTP_APN, EE_FTP_APN_LEN)) { return false; }
            if (!eeprom_writestring(apnUserName, EE_APN_USER, EE_FTP_APN_LEN)) { return false; }
            if (!eeprom_writestring(pass, EE_APN_PASS, EE_FTP_APN_LEN)) { return false; }
            return true;
        }

        /// <summary>
        /// Each number is limited to 24 bytes. A null number returns false and leaves later numbers
        /// unwritten.
        /// </summary>
        public Boolean WriteSMS(String sms1, String sms2, String sms3)
        {
            if (!eeprom_writestring(sms1, EE_SMS_NUM1, EE_SMS_LEN)) { return false; }
            if (!eeprom_writestring(sms2, EE_SMS_NUM2, EE_SMS_LEN)) { return false; }
            if (!eeprom_writestring(sms3, EE_SMS_NUM3, EE_SMS_LEN)) { return false; }
            return true;
        }

        /// <summary>
        /// Packs function, stop bits, parity and baud code into EE_MODBUS_CONF, and mode with slave
        /// address into EE_ModbusMasterSlave. Example: baud code 4, parity 2, stop code 0 and
        /// function 3 give 0x0324. Only function values 0..3 survive ReadModbusLine's two-bit mask.
        /// </summary>
        public bool WriteModbusLine(byte boudrate, byte parity, byte stopbit, byte function, byte registers, byte mode, byte slaveAddress)
        {
            UInt16 data = (UInt16)((function << 8) | (stopbit << 6) | (parity << 4) | (boudrate));
            if (!eeprom_writevariable(EE_MODBUS_CONF, data)) { return false; }
            data = (UInt16)((mode) | (slaveAddress << 8));
            if (!eeprom_writevariable(EE_ModbusMasterSlave, data)) { return false; }
            return true;
        }

        /// <summary>
        /// Stores one word at 2600, which lies above EE_MAX.
        /// </summary>
        public bool WriteModbusStartReg(UInt16 reg)
        {
            if (!eeprom_writevariable(EE_START_REG, reg)) { return false; }
            return true;
        }

        /// <summary>
        /// regs needs 16 entries, each 0..7. The first three words each hold five three-bit fields
        /// at shifts 0, 3, 6, 9 and 12, and entry 15 sits alone in the fourth word. Example:
        /// regs[0] = 2 and regs[1] = 4 put 0x0022 in the low bits of the first word.
        /// </summary>
        public Boolean WriteModbusRegConf(byte[] regs)
        {
            UInt16 data = (UInt16)((regs[4] << 12) | (regs[3] << 9) | (regs[2] << 6) | (regs[1] << 3) | (regs[0]));
            if (!eeprom_writevariable(EE_REGISTERS_CONF_1, data)) { return false; }

            data = (UInt16)((regs[9] << 12) | (regs[8] << 9) | (regs[7] << 6) | (regs[6] << 3) | (regs[5]));
            if (!eeprom_writevariable(EE_REGISTERS_CONF_2, data)) { return false; }

            data = (UInt16)((regs[14] << 12) | (regs[13] << 9) | (regs[12] << 6) | (regs[11] << 3) | (regs[10]));
            if (!eeprom_writevariable(EE_REGISTERS_CONF_3, data)) { return false; }

            data = (UInt16)(regs[15]);
            if (!eeprom_writevariable(EE_REGISTERS_CONF_4, data)) { return false; }
            return true;
        }

        /// <summary>
        /// For each of nine sensors i, writes three words: register count and address at 843 + i,
        /// start register at 834 + i, and data type with function at 1047 + i. The array needs nine
        /// non-null entries.
        /// </summary>
        public Boolean WriteModbusSlots(ModbusSensor[] modbusSensor)
        {
            UInt16 EE_REGISTERS = EE_REGISTERS_INFO_1;
            UInt16 EE_REGISTERS_DATA_TYPE = EE_MOD_MASTER_INFO2_1;
            UInt16 data;
            for (int i = 0; i < 9; i++)
            {
                data = (UInt16)((modbusSensor[i].NumberOfRegister << 8) | (modbusSensor[i].SensorAddress));
                if (!eeprom_writevariable((UInt16)(EE_REGISTERS + i), data)) { return false; }

                // 843 + i - 9 = 834 + i, the EE_START_REG_n word of the same sensor.
                if (!eeprom_writevariable((UInt16)(EE_REGISTERS + i - 9), modbusSensor[i].StartReg)) { return false; }

                data = (UInt16)((modbusSensor[i].TypeOfData << 8) | (modbusSensor[i].Function));
                if (!eeprom_writevariable((UInt16)(EE_REGISTERS_DATA_TYPE + i), data)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// power12v fills bits 0-1 and power5v bits 2-3. ReadPower masks them back, so each should
        /// be 0..3.
        /// </summary>
        public Boolean WritePower(byte power5v, byte power12v)
        {
            UInt16 data = (UInt16)((power5v << 2) | power12v);
            if (!eeprom_writevariable(EE_POWER, data)) { return false; }
            return true;
        }

        public Boolean WriteServiceTag(String tag)
        {
            return true;
        }

        /// <summary>
        /// Stores the whole key register as SetAnalogKey builds it. GetOptionWithKey decodes one
        /// channel from the value ReadAnalogKey returns.
        /// </summary>
        public Boolean WriteAnalogKey(UInt16 keys)
        {
            if (!eeprom_writevariable(EE_ANALOG_KEY, keys)) { return false; }
            return true;
        }

        /// <summary>
        /// Each message is limited to 80 bytes, forty words per alarm.
        /// </summary>
        public Boolean WriteMsgSMS(String alarm1, String alarm2, String alarm3)
        {
            if (!eeprom_writestring(alarm1, EE_SMS_MSG_1, EE_SMS_MSG_LEN)) { return false; }
            if (!eeprom_writestring(alarm2, EE_SMS_MSG_2, EE_SMS_MSG_LEN)) { return false; }
            if (!eeprom_writestring(alarm3, EE_SMS_MSG_3, EE_SMS_MSG_LEN)) { return false; }
            return true;
        }
        public Boolean WriteAdcRefVoltage(UInt16 voltage)
        {
            return true;
        }

        public Boolean WriteCheckbox(UInt16 checkbox)
        {
            return true;
        }

        /// <summary>
        /// All three a values are written before any b value. A failure on a b therefore leaves all
        /// a values already stored.
        /// </summary>
        public Boolean WriteSMSCalibration(float a1, float b1, float a2, float b2, float a3, float b3)
        {
            if (!eeprom_writevariable(EE_SMS_A_1, a1)) { return false; }
            if (!eeprom_writevariable(EE_SMS_A_2, a2)) { return false; }
            if (!eeprom_writevariable(EE_SMS_A_3, a3)) { return false; }

            if (!eeprom_writevariable(EE_SMS_B_1, b1)) { return false; }
            if (!eeprom_writevariable(EE_SMS_B_2, b2)) { return false; }
            if (!eeprom_writevariable(EE_SMS_B_3, b3)) { return false; }
            return true;
        }

        public Boolean WritePT100(UInt16 pt100_5, UInt16 pt100_6, UInt16 pt100_7, UInt16 pt100_8)
        {
            return true;
        }

        /// <summary>
        /// Valid ranges are day up to 31, month up to 12 and year offset up to 7. Example: day 15,
        /// month 6 and year offset 3 give 15 | 192 | 1536 = 0x06CF.
        /// </summary>
        public Boolean WriteDate(Byte year_offset, Byte month, Byte day)
        {
            UInt16 data = 0;
            if ((day < 0) || (day > 31)) { return false; }
            if ((month < 0) || (month > 12)) { return false; }
            if ((year_offset < 0) || (year_offset > 7)) { return false; }

            data |= (UInt16)(day & 0x1F);
            data |= (UInt16)((month & 0xF) << 5);
            data |= (UInt16)((year_offset & 0x7) << 9);

            if (!eeprom_writevariable(EE_DATE, data)) { return false; }
            return true;
        }

        /// <summary>
        /// sdi 0..7 selects word 1092 + 2 × sdi and the word after it. ver and type are added
        /// rather than ORed, so ver 0..15, type 0..15 and addr 0..255 keep the fields apart.
        /// Example: sdi 2, ver 1, type 0, addr 5 and index 3 give 0x1005 at 1096 and 3 at 1097.
        /// </summary>
        public Boolean WriteSDI(byte sdi, byte addr, byte ver, byte index, byte type)
        {
            UInt16 data1, data2;
            UInt16 addr_eeprom = (UInt16)(EE_SDIA_1 + (2 * sdi));

            data1 = (UInt16)(ver << 12); /*SDI ver*/
                                         /* option to select metric or english measure -- Limitation of one physical port to use both methods*/
            data1 += (UInt16)(type << 8);
            /* Physical direction of the sensor, A to Z */
            data1 += addr;
            data2 = index;

            if (!(eeprom_writevariable(addr_eeprom, data1))) { return false; }

            if (!(eeprom_writevariable((UInt16)(addr_eeprom + 1), data2))) { return false; }
            return true;
        }

        /// <summary>
        /// Writes every channel's register word at 1007 + i and every packed data-type word,
        /// continuing after a failed write, then returns false if any write failed.
        /// </summary>
        public bool WriteModbusSlave(ModbusSlaveConfiguration modbusSlaveConfiguration)
        {
            // ---------------- CONFIGURAION REGISTERS START BEGINING -----------------//
            bool allRegWrited = true;
            for (int i = 0; i < Consts.MAX_CHANNEL; i++)
            {
                if (!eeprom_writevariable((UInt16)(EE_ModbusSlaveReg_CH_1 + i), modbusSlaveConfiguration.Reg[i]))
                {
                    allRegWrited = false;
                }
            }
            // ---------------- DATATYPE REGISTERS START BEGINING -----------------//
            int posRegister = 0;
            UInt16 dataType;

            // Two channels go in each word: channel i in the low byte and i + 1 in the high byte.
            // Example: DataType[0] = 2 and DataType[1] = 3 give 0x0302 at 1033. Because DataType[i
            // + 1] is read, Consts.MAX_CHANNEL is expected to be even.
            for (int i = 0; i < Consts.MAX_CHANNEL; i += 2)
            {
                dataType = modbusSlaveConfiguration.DataType[i];
                dataType += (UInt16)(modbusSlaveConfiguration.DataType[i + 1] << 8);

                if (!eeprom_writevariable((UInt16)(EE_ModbusSlaveDataType_CH_1i2 + posRegister), dataType))
                {
                    allRegWrited = false;
                }
                posRegister++;
            }
            return allRegWrited;
        }

        /// <summary>
        /// Only bits 0-1 of word 1 are the type; the rest hold the version that ReadVer reads.
        /// </summary>
        public Boolean ReadDevType(ref Byte type)
        {
            UInt16 data = 0;
            if (!eeprom_readvariable(EE_DEV_ID, ref data)) { return false; }
            type = (byte)(data & 0x03);
            return true;
        }

        /// <summary>
        /// Takes three nibbles from word 1: bits 4-7, 8-11 and 12-15. Example: 0x3210 gives ver_a
        /// 1, ver_b 2 and ver_c 3.
        /// </summary>
        public Boolean ReadVer(ref Byte ver_a, ref Byte ver_b, ref Byte ver_c)
        {
            UInt16 data = 0;
            if (!eeprom_readvariable(EE_DEV_ID, ref data)) { return false; }
            ver_a = (byte)((data & 0xF0) >> 4);
            ver_b = (byte)((data & 0xF00) >> 8);
            ver_c = (byte)((data & 0xF000) >> 12);
            return true;
        }

        /// <summary>
        /// Reads back the layout WriteSlot produces. scaling is 1 when x1 or x2 is non-zero, and y1
        /// and y2 are then the line a·x + b at those points; with scaling 0, y1 and y2 are left
        /// unchanged. Example: a 2, b 1, x1 4 and x2 20 give y1 9 and y2 41.
        /// </summary>
        public Boolean ReadSlot(byte slot, ref String title, ref String unit, ref Byte alarm, ref Byte par, ref Byte sensor, ref Byte precision,
            ref Byte f_time, ref float a, ref float b, ref float x1, ref float x2, ref Byte scaling, ref float y1, ref float y2)
        {
            UInt16 addr;
            if ((addr = get_slot_vir_addr(slot)) == 1) { return false; }

            if (!eeprom_readstring(ref title, addr, EE_SLOT_TITLE_LEN)) { return false; }
            if (!eeprom_readstring(ref unit, (UInt16)(addr + 16), (1 + 10 - 1))) { return false; }
            UInt16 data = 0;
            if (eeprom_readvariable((UInt16)(addr + 10), ref data))
            {
                alarm = (byte)((data & 0xC000) >> 14);
                // precision comes from bits 4-7 only; bits 8-13 are ignored.
                precision = (byte)((data & 0xFF) >> 4);
                f_time = (Byte)(data & 0xF);
            }
            else { return false; }

            if (!eeprom_readvariable((UInt16)(addr + 21), ref x1)) { return false; }
            if (!eeprom_readvariable((UInt16)(addr + 23), ref x2)) { return false; }

            if ((x1 == 0) && (x2 == 0))
            {
                scaling = 0;
            }
            else
            {
                scaling = 1;
            }

            //Read new values
            if (!eeprom_readvariable((UInt16)(addr + 11), ref a)) { return false; }
            if (!eeprom_readvariable((UInt16)(addr + 13), ref b)) { return false; }
            if (!eeprom_readvariable((UInt16)(addr + 15), ref data)) { return false; }
            par = (byte)((data & 0xFF00) >> 8);
            sensor = (byte)(data & 0xFF);

            if (scaling == 1)
            {
                y1 = (a * x1) + b;
                y2 = (a * x2) + b;
            }
            return true;
        }

        /// <summary>
        /// Uses the same addressing as WriteHourSamplingTime, so slot 1 reads words 1110 and 1111.
        /// </summary>
        public Boolean ReadHourSamplingTime(byte slot, ref UInt16 part1, ref UInt16 part2)
        {
            UInt16 EE_SLOT_X = (UInt16)(EE_HOUR_SLOT_1 + ((slot - 1) * 2));

            if (!eeprom_readvariable(EE_SLOT_X, ref part1)) { return false; }

            if (!eeprom_readvariable((UInt16)(EE_SLOT_X + 1), ref part2)) { return false; }

            return true;
        }

        /// <summary>
        /// The low byte is normal and the high byte is alarm, the same split WriteSendTime uses.
        /// </summary>
        public Boolean ReadSendTime(ref byte normal, ref byte alarm)
        {
            UInt16 data = 0;
            if (!eeprom_readvariable(EE_SENDTIME, ref data)) { return false; }
            alarm = (Byte)((data & 0xFF00) >> 8);
            normal = (byte)(data & 0xFF);
            return true;
        }

        /// <summary>
        /// Reads at most 20 bytes. A full field with no terminator comes back as 20 characters.
        /// </summary>
        public Boolean ReadSerial(ref String serial)
        {
            if (!eeprom_readstring(ref serial, EE_SERIAL, EE_SERIAL_LEN)) { return false; }
            return true;
        }

        /// <summary>
        /// Reads the fields in write order. sftp and activeFtp both come from the low byte of word
        /// 870 and are masked down to bits 0 and 1.
        /// </summary>
        public Boolean ReadFTP(ref String user, ref String pass, ref String url, ref UInt16 port, ref Byte sftp, ref Byte activeFtp)
        {
            if (!eeprom_readstring(ref user, EE_FTP_USER, EE_FTP_LEN)) { return false; }
            if (!eeprom_readstring(ref pass, EE_FTP_PASS, EE_FTP_LEN)) { return false; }
            if (!eeprom_readstring(ref url, EE_FTP_URL, EE_URL_LEN)) { return false; }
            if (!eeprom_readvariable(EE_FTP_PORT, ref port)) { return false; }
            if (!eeprom_readvariable(EE_FLAG_SFTP, ref sftp)) { return false; }

            sftp &= 0x01;
            if (!eeprom_readvariable(EE_FLAG_ACTIVEFTP, ref activeFtp)) { return false; }
            activeFtp = (Byte)((activeFtp & 0x2) >> 1);

            return true;
        }

        /// <summary>
        /// Reads both thresholds as floats and again as raw first words. A first word of 0xFFFF
        /// marks the threshold as off, and up or down is then left as the caller passed it.
        /// </summary>
        public Boolean ReadAlarm(byte alarm, ref float up, ref float down, ref Boolean isup, ref Boolean isdown)
        {
            if ((alarm > EE_ALARM_3) || (alarm < EE_ALARM_1))
            {
                return false;
            }

            UInt16 EE_ALARM_X_UP = (UInt16)((EE_ALARM1_UP) + (alarm * 4) - 4);
            UInt16 issetup = 0, issetdown = 0;
            float up_temp = 0, down_temp = 0;
            if (!eeprom_readvariable(EE_ALARM_X_UP, ref up_temp)) { return false; }
            if (!eeprom_readvariable((UInt16)(EE_ALARM_X_UP + 2), ref down_temp)) { return false; }

            if (!eeprom_readvariable(EE_ALARM_X_UP, ref issetup)) { return false; }
            if (!eeprom_readvariable((UInt16)(EE_ALARM_X_UP + 2), ref issetdown)) { return false; }

            if (issetup == EE_ALARM_THRESHOLD_OFF) //0xFFFF
            {
                isup = false;
            }
            else { isup = true; up = up_temp; }

            if (issetdown == EE_ALARM_THRESHOLD_OFF)//0xFFFF
            {
                isdown = false;
            }
            else { isdown = true; down = down_temp; }


            return true;
        }

        public Boolean ReadSendOffset(ref UInt16 sendoffset)
        {
            if (!eeprom_readvariable(EE_SENDOFFSET, ref sendoffset)) { return false; }
            return true;
        }

        public Boolean ReadStabilization(ref UInt16 stabilization)
        {
            if (!eeprom_readvariable(EE_STABTIME, ref stabilization)) { return false; }
            return true;
        }

        /// <summary>
        /// trials comes from the high byte and time_s from the low byte.
        /// </summary>
        public Boolean ReadParConnection(ref Byte trials, ref Byte time_s)
        {

            UInt16 data = 0;
            if (!eeprom_readvariable(EE_FTP_TRY_CON, ref data)) { return false; }
            trials = (byte)(data >> 8);
            time_s = (byte)(data & 0xff);

            return true;
        }

        /// <summary>
        /// The array must already hold two entries: entry 0 gets the high byte and entry 1 the low
        /// byte.
        /// </summary>
        public Boolean ReadReconfigurationTime(ref int[] reconfigurationTime)
        {
            UInt16 data = 0;
            if (!eeprom_readvariable(EE_RCONFIGURATION_TIME, ref data)) { return false; }
            reconfigurationTime[0] = (byte)(data >> 8);
            reconfigurationTime[1] = (byte)(data & 0xFF);
            return true;
        }

        /// <summary>
        /// pin is returned even when no PIN is set, as 0xFFFF with ispin false.
        /// </summary>
        public Boolean ReadSimPin(ref UInt16 pin, ref Boolean ispin)
        {
            if (!eeprom_readvariable(EE_SIM_PIN, ref pin)) { return false; }

            if (pin == EE_SIM_PIN_OFF)
            {
                ispin = false;
            }
            else { ispin = true; }

            return true;
        }

        public Boolean ReadCSMS(ref String csms)
        {
            if (!eeprom_readstring(ref csms, EE_SIM_CSMS, EE_SIM_CSMS_LEN)) { return false; }
            return true;
        }

        /// <summary>
        /// Reads back what WriteAPN stores, with all three fields using the 30-byte length.
        /// </summary>
        public Boolean ReadAPN(ref string login, ref string apnUserName, ref string pass)
        {
            if (!eeprom_readstring(ref login, EE_FTP_APN, EE_FTP_APN_LEN)) { return false; }
            if (!eeprom_readstring(ref apnUserName, EE_APN_USER, EE_FTP_APN_LEN)) { return false; }
            if (!eeprom_readstring(ref pass, EE_APN_PASS, EE_FTP_APN_LEN)) { return false; }
            return true;
        }

        public Boolean ReadSMS(ref String sms1, ref String sms2, ref String sms3)
        {
            if (!eeprom_readstring(ref sms1, EE_SMS_NUM1, EE_SMS_LEN)) { return false; }
            if (!eeprom_readstring(ref sms2, EE_SMS_NUM2, EE_SMS_LEN)) { return false; }
            if (!eeprom_readstring(ref sms3, EE_SMS_NUM3, EE_SMS_LEN)) { return false; }
            return true;
        }

        /// <summary>
        /// function keeps only bits 8-9, so values above 3 written by WriteModbusLine come back
        /// truncated.
        /// </summary>
        public bool ReadModbusLine(ref byte boudrate, ref byte parity, ref byte stopbit, ref byte function, ref byte registers, ref byte mode, ref byte slaveAddress)
        {
            UInt16 data = 0;
            if (!eeprom_readvariable(EE_MODBUS_CONF, ref data)) { return false; }
            boudrate = (byte)((data & 0x000F));
            parity = (byte)((data & 0x0030) >> 4);
            stopbit = (byte)((data & 0x00C0) >> 6);
            function = (byte)((data & 0x0300) >> 8);

            if (!eeprom_readvariable(EE_ModbusMasterSlave, ref data)) { return false; }
            mode = (byte)((data & 0x00FF));
            slaveAddress = (byte)((data & 0xFF00) >> 8);
            return true;
        }

        public Boolean ReadModbusStartReg(ref UInt16 reg)
        {
            if (!eeprom_readvariable(EE_START_REG, ref reg)) { return false; }
            return true;
        }

        /// <summary>
        /// regs must hold 16 entries. Each loop pass masks the three bits at 3i and shifts them
        /// down, reversing WriteModbusRegConf.
        /// </summary>
        public Boolean ReadModbusRegConf(ref byte[] regs)
        {
            UInt16 data = 0;
            if (!eeprom_readvariable(EE_REGISTERS_CONF_1, ref data)) { return false; }

            for (byte i = 0; i < 5; i++)
            { regs[i] = (byte)(((7 << (i * 3)) & data) >> (i * 3)); }

            if (!eeprom_readvariable(EE_REGISTERS_CONF_2, ref data)) { return false; }

            for (byte i = 0; i < 5; i++)
            { regs[i + 5] = (byte)(((7 << (i * 3)) & data) >> (i * 3)); }

            if (!eeprom_readvariable(EE_REGISTERS_CONF_3, ref data)) { return false; }

            for (byte i = 0; i < 5; i++)
            { regs[i + 10] = (byte)(((7 << (i * 3)) & data) >> (i * 3)); }

            if (!eeprom_readvariable(EE_REGISTERS_CONF_4, ref data)) { return false; }

            regs[15] = (byte)(data & 7);

            return true;
        }

        /// <summary>
        /// Replaces each of the first nine array entries with a new ModbusSensor filled from the
        /// same three words WriteModbusSlots uses. The array needs at least nine slots. On a failed
        /// read the current entry keeps defaults and later entries stay as they were.
        /// </summary>
        public Boolean ReadModbusSlots(ref ModbusSensor[] modbusSlots)
        {
            UInt16 EE_REGISTERS = EE_REGISTERS_INFO_1;
            UInt16 EE_REGISTERS_DATA_TYPE = EE_MOD_MASTER_INFO2_1;
            UInt16 reg = 0;
            UInt16 data = 0;
            for (int i = 0; i < 9; i++)
            {
                modbusSlots[i] = new ModbusSensor();
                if (!eeprom_readvariable((UInt16)(EE_REGISTERS - 9 + i), ref reg))
                {
                    return false;
                }
                modbusSlots[i].StartReg = reg;

                if (!eeprom_readvariable((UInt16)(EE_REGISTERS_DATA_TYPE + i), ref data))
                {
                    return false;
                }
                modbusSlots[i].Function = (byte)(data & 0xff);
                modbusSlots[i].TypeOfData = (byte)((data & 0xFF00) >> 8);

                if (!eeprom_readvariable((UInt16)(EE_REGISTERS + i), ref data))
                {
                    return false;
                }
                modbusSlots[i].SensorAddress = (byte)(data & 0XFF);
                modbusSlots[i].NumberOfRegister = (byte)((data & 0xFF00) >> 8);
            }
            return true;
        }
        /// <summary>
        /// Reads each channel's Reg word and first resets every DataType to USHORT; the packed
        /// words then overwrite each pair. The first refused read returns false, which leaves a
        /// partly filled configuration.
        /// </summary>
        public Boolean ReadModbusSlaveConfiguration(ref ModbusSlaveConfiguration modbusSlave)
        {
            for (int i = 0; i < Consts.MAX_CHANNEL; i++)
            {
                if (!eeprom_readvariable((UInt16)(EE_ModbusSlaveReg_CH_1 + i), ref modbusSlave.Reg[i])) { return false; }
                modbusSlave.DataType[i] = (byte)(Enumerators.ModbusSlave.USHORT);
            }
            UInt16 dataType = 0;
            int j = 0;
            for (int i = 0; i < Consts.MAX_CHANNEL; i += 2)
            {
                if (!eeprom_readvariable((UInt16)(EE_ModbusSlaveDataType_CH_1i2 + j), ref dataType))
                {
                    return false;
                }
                modbusSlave.DataType[i] = (byte)(dataType & 0x00FF);
                modbusSlave.DataType[i + 1] = (byte)(dataType >> 8);
                j++;
            }
            return true;
        }
        /// <summary>
        /// Bits 0-1 go to power12v and bits 2-3 to power5v.
        /// </summary>
        public Boolean ReadPower(ref byte power5v, ref byte power12v)
        {
            UInt16 data = 0;
            if (!eeprom_readvariable(EE_POWER, ref data)) { return false; }
            power12v = (byte)(data & 0x3);
            power5v = (byte)((data & 0xC) >> 2);
            return true;
        }

        /// <summary>
        /// Reads at most 16 bytes starting at 855.
        /// </summary>
        public Boolean ReadServiceTag(ref String tag)
        {
            if (!eeprom_readstring(ref tag, EE_SERVICE_TAG, EE_SERVICE_LEN)) { return false; }
            return true;
        }

        public Boolean ReadAnalogKey(ref UInt16 keys)
        {
            if (!eeprom_readvariable(EE_ANALOG_KEY, ref keys)) { return false; }
            return true;
        }

        /// <summary>
        /// alarm 1..3 selects 874, 914 or 954, computed as EE_SMS_MSG_1 + 40 × (alarm - 1).
        /// </summary>
        public Boolean ReadMsgSMS(ref String msg, byte alarm)
        {
            alarm -= 1;
            if ((alarm < 0) && (alarm > 2)) { return false; }

            UInt16 addr = (UInt16)(EE_SMS_MSG_1 + (UInt16)((EE_SMS_MSG_LEN / 2) * (alarm)));
            if (!eeprom_readstring(ref msg, addr, EE_SMS_MSG_LEN)) { return false; }
            return true;
        }

        public Boolean ReadAdcRefVoltage(ref UInt16 voltage)
        {
            return true;
        }

        public Boolean ReadCheckbox(ref UInt16 checkbox)
        {
            return true;
        }

        /// <summary>
        /// nrAlarm 1..3 selects a at 994, 998 or 1002, with b two words later.
        /// </summary>
        public Boolean ReadSMSCalibration(Byte nrAlarm, ref float a, ref float b)
        {
            UInt16 addr = 0;
            nrAlarm -= 1;
            if ((nrAlarm < 0) && (nrAlarm > 2)) { return false; }
            addr = (UInt16)(EE_SMS_A_1 + (4 * nrAlarm));
            if (!eeprom_readvariable(addr, ref a)) { return false; }
            if (!eeprom_readvariable((UInt16)(addr + 2), ref b)) { return false; }
            return true;
        }

        public Boolean ReadPT100(byte channel, ref UInt16 current)
        {
            return true;
        }

        /// <summary>
        /// Unpacks day from bits 0-4, month from bits 5-8 and year offset from bits 9-11. Example:
        /// 0x06CF gives day 15, month 6 and year offset 3.
        /// </summary>
        public Boolean ReadDate(ref Byte year_offset, ref Byte month, ref Byte day)
        {
            UInt16 data = 0;
            if (!eeprom_readvariable(EE_DATE, ref data)) { return false; }
            day = (byte)(data & 0x1F);
            month = (byte)((data >> 5) & 0xF);
            year_offset = (byte)((data >> 9) & 0x7);
            return true;
        }

        /// <summary>
        /// Reads index from the low byte of the second word. The first word yields ver from bits
        /// 12-15, type from bits 8-11 and addr from the low byte.
        /// </summary>
        public Boolean ReadSDI(byte sdi, ref Byte addr, ref Byte ver, ref Byte index, ref Byte type)
        {

            UInt16 data = 0;
            UInt16 addr_eeprom = (UInt16)(EE_SDIA_1 + (2 * sdi));

            if (!eeprom_readvariable(addr_eeprom, ref data)) { return false; }

            if (!eeprom_readvariable((UInt16)(addr_eeprom + 1), ref index)) { return false; }

            ver = (byte)(data >> 12);
            type = (byte)((data & 0xF00) >> 8);
            addr = (byte)(data & 0xFF);
            index = (byte)(index & 0xFF);
            return true;
        }

        /// <summary>
        /// Sends 1162 words as 2324 bytes, low byte first, in one serial write. A failed write
        /// returns false instead of throwing.
        /// </summary>
        private Boolean SendData(SerialPort port)
        {
            // Packs the first EE_MAX words low byte first, the same order getPartEeprom and
            // LoadFile use.
            byte[] buffer = new byte[SIZE_EEPROM];
            int j = 0;
            for (int i = 0; i < SIZE_EEPROM;)
            {
                buffer[i] |= (byte)(eeprom[j] & 0x00FF);
                buffer[i + 1] |= (byte)((eeprom[j] & 0xFF00) >> 8);
                i += 2;
                j++;
            }
            // Any exception thrown by port.Write is caught and turned into false.
            try
            {
                port.Write(buffer, 0, (int)SIZE_EEPROM);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Save in stream all data from eeprom
        /// </summary>
        public Boolean SaveToStream(Stream streamer)
        {
            // Writes EE_MAX words as 2324 bytes. BitConverter uses host order, which is low byte
            // first on little-endian hosts, the order LoadFile assumes. The stream is left open
            // for the caller.
            for (int i = 0; i < EE_MAX; i++)
            {
                var array = BitConverter.GetBytes(eeprom[i]);
                streamer.Write(array, 0, 2);
            }
            return true;
        }

        /// <summary>
        /// FileMode.Create replaces any existing file. Exceptions from opening or writing are not
        /// caught and reach the caller; otherwise the method returns true.
        /// </summary>
        public Boolean SaveFile(String file)
        {
            using FileStream fs = new FileStream(file, FileMode.Create, FileAccess.Write);
            SaveToStream(fs);
            fs.Close();
            return true;
        }

        /// <summary>
        /// Fills words 0..1161 from the file, low byte first. Words above EE_MAX keep their
        /// previous values, and bytes beyond 2324 are ignored. Errors from opening the file reach
        /// the caller.
        /// </summary>
        public Boolean LoadFile(String file)
        {
            using FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
            for (int i = 0; i < EE_MAX; i++)
            {
                // Past the end ReadByte returns -1, which the casts turn into 0xFF for each
                // missing byte. A short file therefore does not throw; the remaining bytes are
                // filled with 0xFF.
                UInt16 data = (UInt16)(fs.ReadByte());
                data |= (UInt16)((fs.ReadByte()) << 8);
                eeprom[i] = data;
            }
            fs.Close();
            return true;
        }

        /// <summary>
        /// Returns the live array, not a copy, so changes made through it alter this image
        /// directly, including words above EE_MAX.
        /// </summary>
        public UInt16[] GetEeprom()
        {
            return this.eeprom;
        }

        /// <summary>
        /// The image holds 3000 words, but only words 0..1161 are transferred, saved or loaded.
        /// </summary>
        UInt16[] eeprom = new UInt16[3000];
    }
}

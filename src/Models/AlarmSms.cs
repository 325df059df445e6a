/*
 * Plain fields for SMS alerting: a centre number, three messages, and three recipient numbers that
 * each have an enable flag. EEPROMWriter overwrites unchecked numbers with "X".
 */
namespace HYDRO.Core.Models
{
    public class AlarmSms
    {
        public string SmsCentrumNumer;

        public string SmsMessage1;

        public string SmsMessage2;

        public string SmsMessage3;

        public string SmsNumer1;

        public bool SmsNumer1IsChecked;

        public string SmsNumer2;

        public bool SmsNumer2IsChecked;

        public string SmsNumer3;

        public bool SmsNumer3IsChecked;
    }
}

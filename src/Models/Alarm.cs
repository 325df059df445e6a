/*
 * Holds one alarm's upper and lower thresholds. Each bound has its own flag saying whether it is
 * enabled. EEPROMWriter numbers these alarms from 1 by their array position.
 */
namespace HYDRO.Core.Models
{
    public class Alarm
    {
        public float AlarmDown;

        public bool AlarmDownIsChecked;

        public float AlarmUp;

        public bool AlarmUpIsChecked;

        public Alarm()
        {
        }

        public Alarm(bool alarmUpChecked, float alarmUp, bool alarmDownChecked, float alarmDown)
        {
            AlarmUpIsChecked = alarmUpChecked;
            AlarmUp = alarmUp;
            AlarmDownIsChecked = alarmDownChecked;
            AlarmDown = alarmDown;
        }
    }
}

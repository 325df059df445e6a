/*
 * Application settings are stored as config.xml in the working directory through XmlSerializer.
 * Load restores only VIR_COM_NAME and, when reading fails, falls back to COM1 and rewrites the
 * file.
 */
using System;
using Prism.Mvvm;
using System.Xml.Serialization;
using System.IO;

namespace HYDRO.Core.Models
{
    public class  HydroSetting
    {
        public HydroSetting()
        {

        }

        /// <summary>
        /// Runtime-only connection state, kept out of the XML.
        /// </summary>
        [XmlIgnore]
        public VIR_COM_STATE CONNECTION_STATE { get; set; }

        /// <summary>
        /// This property has only a getter, so XmlSerializer does not write it and the value always
        /// comes from code.
        /// </summary>
        public string SOFT_VER { get { return "1.0.5.0"; } }

        public byte? DEV_TYPE { get; set; }

        [XmlElement("VIR_COM_NAME")]
        public string VIR_COM_NAME { get; set; }

        public void Save()
        {
            XmlSerializer x = new XmlSerializer(typeof(HydroSetting));
            StreamWriter s = new StreamWriter("config.xml");
            x.Serialize(s, this);
            s.Close();
        }
        
        public void Load()
        {
            StreamReader s = null;
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(HydroSetting));

                s = new StreamReader("config.xml");
                HydroSetting s1 = (HydroSetting)x.Deserialize(s);
                this.VIR_COM_NAME = s1.VIR_COM_NAME;

                if (s != null)
                {
                    s.Close();
                }
            }
            catch (Exception)
            {
                if (s != null)
                {
                    s.Close();
                }
                s = null;
                // Any read or parse error lands here, including a missing file; Save sits outside
                // a try, so its errors reach the caller.
                this.VIR_COM_NAME = "COM1";

                this.Save();
            }

        }

        
    }
}

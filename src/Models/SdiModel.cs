/*
 * Groups eight Sdi entries, SdiA through SdiH; the constructor creates all eight so that none of
 * them is null.
 */
using System;
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class SdiModel
    {
        public Sdi SdiA;
        public Sdi SdiB;
        public Sdi SdiC;
        public Sdi SdiD;
        public Sdi SdiE;
        public Sdi SdiF;
        public Sdi SdiG;
        public Sdi SdiH;
        public SdiModel()
        {
            SdiA = new Sdi();
            SdiB = new Sdi();
            SdiC = new Sdi();
            SdiD = new Sdi();
            SdiE = new Sdi();
            SdiF   = new Sdi();
            SdiG   = new Sdi();
            SdiH   = new Sdi();

        }

    }
    /// <summary>
    /// Each Sdi holds four bytes, Address, Type, Index and Ver, and all of them stay zero until
    /// set.
    /// </summary>
    public class Sdi
    {
        public byte Address;
        public byte Type;
        public byte Index;
        public byte Ver;


        public Sdi()
        {
        }
    }
}

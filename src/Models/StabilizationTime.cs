/*
 * Wraps a single UInt16 Stabilization value, which stays zero until set.
 */
using System;
using Prism.Mvvm;

namespace HYDRO.Core.Models
{
    public class StabilizationTime
    {
        public UInt16 Stabilization;

        public StabilizationTime()
        {

        }
    }
}

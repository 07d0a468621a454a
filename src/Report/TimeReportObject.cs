using System;

namespace EvroTra.Report
{
    /// <summary>
    /// A line of the time part of a report: a task and the hours it takes.
    /// </summary>
    [Serializable]
    public class TimeReportObject
    {
        public string Description;
        public double Hours;
    }
}

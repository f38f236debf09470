/*
 * Entity for one log row: date, thread, level, logger name, message and exception text, mapped by
 * Log4NetMap.
 */
using System;

namespace LabSakData.Entities
{
    public class Log4Net
    {
        /// <summary>
        /// Log4NetMap names no generator for this id, so the library default applies.
        /// </summary>
        public virtual int Id { get; set; }
        public virtual DateTime Date { get; set; }
        public virtual string Thread { get; set; }
        public virtual string Level { get; set; }
        public virtual string Logger { get; set; }
        public virtual string Message { get; set; }
        public virtual string Exception { get; set; }
    }

}

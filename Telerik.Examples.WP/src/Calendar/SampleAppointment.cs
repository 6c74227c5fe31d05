/*
 * Holds the subject, start and end dates, details and location of one calendar appointment,
 * exposing them through the IAppointment interface. Each property reads and writes its own backing
 * field, and ToString reports the subject.
 */
using System;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace Telerik.Examples.WP.Calendar
{
    /// <summary>
    /// Setters store values without any checks, so an EndDate earlier than StartDate, or a null
    /// Subject, is kept exactly as given.
    /// </summary>
    public class SampleAppointment : IAppointment
    {
        private string subject;

        public string Subject
        {
            get { return this.subject; }
            set { this.subject = value; }
        }

        private DateTime startDate;

        public DateTime StartDate
        {
            get { return this.startDate; }
            set { this.startDate = value; }
        }

        private DateTime endDate;

        public DateTime EndDate
        {
            get { return this.endDate; }
            set { this.endDate = value; }
        }

        private string details;

        public string Details
        {
            get { return this.details; }
            set { this.details = value; }
        }

        private string location;

        public string Location
        {
            get { return this.location; }
            set { this.location = value; }
        }

        /// <summary>
        /// Returns null while Subject has not been set.
        /// </summary>
        public override string ToString()
        {
            return Subject;
        }
    }
}

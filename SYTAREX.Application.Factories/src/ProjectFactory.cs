/*
 * Creates a Project with empty Name and Description, week number 1 dated now, SMTP port 25,
 * database version "0.9" and StopLineDefault 2.
 */
using SYTAREX.Domain;
using System;
using System.ComponentModel.Composition;

namespace SYTAREX.Application.Factories
{
    [Export]
    public class ProjectFactory
    {
        public SYTAREX.Domain.Project CreateProject()
        {
            var newEntity = new SYTAREX.Domain.Project();
            SetDefault(newEntity);
            return newEntity;
        }

        public void SetDefault(Project project)
        {
            project.Description = string.Empty;
            project.Name = string.Empty;
            project.WeekNumber = (byte)1;
            // DateTime.Now is local time, so the stored date depends on the machine's time zone.
            project.WeekNumberDate = DateTime.Now;
            project.SMTPServer_ServerPort = 25;
            project.DatabaseVersion = "0.9"; // VersionHistory

            project.StopLineDefault = (byte)2;
            if (project.Description == null)
                project.Description = string.Empty;
        }
    }
}

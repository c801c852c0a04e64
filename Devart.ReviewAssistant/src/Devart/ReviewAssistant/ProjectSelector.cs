using System;
using System.Collections.Generic;
using System.Windows.Media;
using Devart.ReviewAssistant.Models;
using Devart.ReviewAssistant.Store;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
    public static class ProjectSelector
    {
        /// <summary>
        /// Makes one of the projects the current one: the only one, or the one the user picks, the
        /// current project offered first. Null when the user picks none.
        /// </summary>
        public static Project SelectCurrentProject(IList<Project> projects, string title)
        {
            Project project = projects.Count == 1 ? projects[0] : ChooseProject(projects, title);
            if (project != null)
                Storage.Instance.SetCurrentProject(project);
            return project;
        }

        private static Project ChooseProject(IList<Project> projects, string title)
        {
            var items = new List<Tuple<string, ImageSource>>();
            foreach (Project project in projects)
                items.Add(Tuple.Create(project.Name, (ImageSource)null));

            var dialog = new ChooseDialog(title, string.Empty, items, projects.IndexOf(Storage.Instance.CurrentProject), -1);
            DialogHelper.ShowDialog(dialog);
            return dialog.SelectedIndex < 0 ? null : projects[dialog.SelectedIndex];
        }
    }
}

namespace Devart.ReviewAssistant.Store {
  using Devart.ReviewAssistant.Models;

  using System.Collections.Generic;
  using System;

  /// <summary>
  /// Контекст изменений для Projects.
  /// </summary>
  public class ProjectsChangeContext : ItemsChangeContext<Project>, IItemsContext<Repository> {
    /// <summary>
    /// Inits the instance of context.
    /// </summary>
    /// <param name="context">The parent context.</param>
    /// <param name="synchronizer">The synchronizer.</param>
    public ProjectsChangeContext(StorageChangeContext context, IItemsContext<Project> synchronizer)
      : base(context, synchronizer) {
    }

    /// <summary>
    /// Gets the item with the specified identifier.
    /// </summary>
    /// <param name="id">The item identifier.</param>
    /// <returns>
    /// The item if it found, otherwise null.
    /// </returns>
    Repository IItemsContext<Repository>.GetItemById(Guid id) {
      // Projects added or modified in this change context are searched first, so pending
      // repository edits win over stored ones.
      List<Project>[] projectsLists = new List<Project>[] { this.AddedItems, this.ModifiedItems };

      foreach (List<Project> projectsList in projectsLists) {
        foreach (Project project in projectsList) {
          foreach (Repository repository in project.Repositories) {
            if (repository.Id == id) {
              return repository;
            }
          }
        }
      }

      // A repository not found in the pending projects is looked up in the parent context. The
      // cast through object is needed because the parent's static type does not declare this
      // interface.
      return ((IItemsContext<Repository>)(object)this._parentContext).GetItemById(id);
    }
  }
}

// Stand-in for the Review Assistant server's database, which is not part of this code: the users,
// projects (with repositories and members) and reviews (with participants, repositories and
// comments) of an XML data file, loaded once at start. data.xml shows the format. A project's own
// comments (outside its reviews) are those sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Contracts;
using Devart.ReviewAssistant.Models;

namespace StandIn.Server
{
    public class StoredReview
    {
        public ReviewApiInfo Info { get; set; }
        public ReviewInfo Full { get; set; }
        public List<Comment> Comments { get; set; }
    }

    public class ServerData
    {
        public List<User> Users { get; } = new List<User>();
        public List<ProjectInfo> Projects { get; } = new List<ProjectInfo>();
        public List<StoredReview> Reviews { get; } = new List<StoredReview>();
        public List<Comment> ProjectComments { get; } = new List<Comment>();
        public List<Reply> Replies { get; } = new List<Reply>();
        public List<CommentPosition> Positions { get; } = new List<CommentPosition>();

        public static ServerData Load(string path)
        {
            var data = new ServerData();
            XElement root = XDocument.Load(path).Root;
            foreach (XElement e in root.Elements("User"))
            {
                data.Users.Add(new User { Id = IdOf(e), Name = Text(e, "Name"), Password = Text(e, "Password"), FullName = Text(e, "FullName"),
                    Email = Text(e, "Email"), IsAdmin = Text(e, "IsAdmin") == "true", IsDeleted = Text(e, "IsDeleted") == "true" });
            }
            foreach (XElement p in root.Elements("Project"))
            {
                var project = new Project { Id = IdOf(p), Name = Text(p, "Name") };
                project.RowInfo.Created = DateOf(p, "Created");
                var repositories = p.Elements("Repository").Select(e => LoadRepository(e, project.Id)).ToList();
                var members = p.Elements("Member").Select(e => new ProjectUser { Id = IdOf(e), ProjectId = project.Id, UserId = data.UserNamed(Text(e, "User")).Id,
                    Role = Parse<ProjectRole>(Text(e, "Role")) }).ToArray();
                data.Projects.Add(new ProjectInfo { Project = project, Repositories = repositories.ToArray(), Users = members });
                foreach (XElement r in p.Elements("Review"))
                {
                    data.Reviews.Add(data.LoadReview(r, project, repositories));
                }
            }
            return data;
        }

        public User UserNamed(string name)
        {
            return Users.First(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static Repository LoadRepository(XElement e, Guid projectId)
        {
            var repository = new Repository { Id = IdOf(e), ProjectId = projectId, Description = Text(e, "Description"), DefaultWorkingDirectory = Text(e, "WorkingDirectory"),
                IsDeleted = Text(e, "IsDeleted") == "true" };
            repository.Info.Type = Parse<RepositoryType>(Text(e, "Type"));
            repository.Info.Host = Text(e, "Host");
            repository.Info.RemoteDirectory = Text(e, "RemoteDirectory");
            repository.RowInfo.Created = DateOf(e, "Created");
            return repository;
        }

        private StoredReview LoadReview(XElement r, Project project, List<Repository> repositories)
        {
            var review = new Review { Id = IdOf(r), NumericId = int.Parse(Text(r, "Number"), CultureInfo.InvariantCulture), Title = Text(r, "Title"),
                Status = Parse<ReviewStatus>(Text(r, "Status")), ProjectId = project.Id };
            review.RowInfo.Created = DateOf(r, "Created");
            review.RowInfo.Modified = DateOf(r, "Modified");
            var participants = r.Elements("Participant").Select(e =>
            {
                User user = UserNamed(Text(e, "User"));
                return new ParticipantApiInfo { Id = user.Id, Name = user.FullName, Role = Parse<ReviewRole>(Text(e, "Role")), State = Parse<ReviewerStatus>(Text(e, "State") ?? "Waiting") };
            }).ToList();
            review.AuthorId = participants.Where(p => p.Role == ReviewRole.Assignee).Select(p => p.Id).FirstOrDefault();
            review.ModeratorId = participants.Where(p => p.Role == ReviewRole.Moderator).Select(p => (Guid?)p.Id).FirstOrDefault();
            var reviewRepositories = r.Elements("Repository").Select(e =>
            {
                Repository repository = repositories.First(x => x.Description == Text(e, "Name"));
                return new RepositoryApiInfo { Id = repository.Id, Name = repository.Description, Revisions = Text(e, "Revisions") };
            }).ToList();
            var comments = r.Elements("Comment").Select(e => new Comment { Id = IdOf(e), ReviewId = review.Id, ProjectId = project.Id, Text = Text(e, "Text"),
                Status = Parse<CommentStatus>(Text(e, "Status")), HasDefect = Text(e, "HasDefect") == "true" }).ToList();
            var info = new ReviewApiInfo
            {
                Review = review,
                Project = project,
                Participants = participants,
                Repositories = reviewRepositories,
                CommentsTotal = comments.Count,
                CommentsOpen = comments.Count(c => c.Status == CommentStatus.Open),
                Defects = comments.Count(c => c.HasDefect),
                DefectsOpen = comments.Count(c => c.HasDefect && c.Status == CommentStatus.Open)
            };
            var full = new ReviewInfo
            {
                Review = review,
                Repositories = reviewRepositories.Select(x => new ReviewRepository { Id = Guid.NewGuid(), ReviewId = review.Id, RepositoryId = x.Id }).ToArray(),
                Reviewers = participants.Where(p => p.Role == ReviewRole.Reviewer).Select(p => new Reviewer { Id = Guid.NewGuid(), ReviewId = review.Id, UserId = p.Id, Status = p.State }).ToArray(),
                Assignees = participants.Where(p => p.Role == ReviewRole.Assignee).Select(p => new ReviewAssignee { Id = Guid.NewGuid(), ReviewId = review.Id, UserId = p.Id }).ToArray(),
                Watchers = participants.Where(p => p.Role == ReviewRole.Watcher).Select(p => new Watcher { Id = Guid.NewGuid(), ReviewId = review.Id, UserId = p.Id }).ToArray()
            };
            full.Editions = full.Repositories.Select(x => new ReviewEdition { Id = Guid.NewGuid(), ReviewRepositoryId = x.Id, EditionNo = 0,
                Revisions = new RevisionSet(reviewRepositories.First(a => a.Id == x.RepositoryId).Revisions) }).ToArray();
            full.FileItems = new FileItem[0];
            int number = 1;
            comments.ForEach(c => c.NumericId = number++);
            return new StoredReview { Info = info, Full = full, Comments = comments };
        }

        private static string Text(XElement e, string name)
        {
            return (string)e.Attribute(name);
        }

        private static Guid IdOf(XElement e)
        {
            string id = Text(e, "Id");
            return id == null ? Guid.NewGuid() : Guid.Parse(id);
        }

        private static DateTime DateOf(XElement e, string name)
        {
            string date = Text(e, name);
            return date == null ? DateTime.MinValue : DateTime.Parse(date, CultureInfo.InvariantCulture);
        }

        private static T Parse<T>(string name) where T : struct
        {
            return (T)Enum.Parse(typeof(T), name, true);
        }
    }
}

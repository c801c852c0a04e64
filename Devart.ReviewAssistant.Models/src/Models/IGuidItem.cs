/*
 * Defines the contracts shared by model items: a Guid identity, soft-delete and row information,
 * and links between a participant, its review and its user. It also defines a storage context that
 * hands out one typed item lookup per model kind.
 */
using System;
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Models
{
	public interface IGuidItem
	{
		Guid Id { get; set; }
	}

	public interface IRowInfoItem : IGuidItem
	{
		bool IsDeleted { get; set; }
		RowInfo RowInfo { get; set; }
	}

	public interface IParticipantItem : IGuidItem
	{
		Review Review { get; set; }
		User User { get; set; }
	}

	public interface IStorageContextHolder {
		IStorageContext Context { get; set; }
	}

	/// <summary>
	/// TModel must be a ModelBase of itself with a parameterless constructor, so each context works
	/// on exactly one concrete model type.
	/// </summary>
	public interface IItemsContext<TModel> where TModel : ModelBase<TModel>, IRowInfoItem, new() {
		TModel GetItemById(Guid id);
	}

	public interface IReplyItemContext : IItemsContext<Reply> {
		List<Reply> GetReplies(Guid commentId);
	}

	public interface IStorageContext {
		IItemsContext<Comment> Comments { get; }
		IItemsContext<User> Users { get; }
		IItemsContext<Project> Projects { get; }
		IItemsContext<Reply> Replies { get; }
		IItemsContext<Review> Reviews { get; }
		IItemsContext<Repository> Repositories { get; }
	}
}

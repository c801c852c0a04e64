/*
 * A named List of ChangeItem that adds no members of its own.
 */
using System.Collections.Generic;

namespace Devart.ReviewAssistant.Store
{
    public class ChangeItemCollection : List<ChangeItem>
    {
    }
}

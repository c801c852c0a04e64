/*
 * Entity storing a string value under a unique string key.
 */
using System.ComponentModel.DataAnnotations;

namespace Devart.ReviewAssistant.Data
{
    public class DatabaseParameter
    {
        [Key]
        public virtual string Key { get; set; }
        public virtual string Value { get; set; }
    }
}

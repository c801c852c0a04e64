/*
 * Turns on the context's UseRecompileOption flag until the scope is disposed. Dispose sets the
 * flag to false rather than restoring an earlier value, so disposing a nested scope also clears it
 * for the enclosing one.
 */
using System;

namespace Devart.ReviewAssistant.Data
{
    public class RecompileHintScope : IDisposable
    {
        public RecompileHintScope(ReviewAssistantContext context)
        {
            Context = context;
            Context.UseRecompileOption = true;
        }

        public ReviewAssistantContext Context { get; private set; }

        public void Dispose()
        {
            Context.UseRecompileOption = false;
        }
    }
}

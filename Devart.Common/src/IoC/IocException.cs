using System;

namespace Devart.Common.IoC
{

/// <summary>
/// Base class for exceptions that are thrown from an container
/// </summary>
public class IocException : Exception
{
	/// <summary>
	/// Initializes a new instance of the <see cref="IocException"/> class.
	/// </summary>
	/// <param name="message">The message.</param>
	public IocException(string message)
		: base(message)
	{ 
	}
}

}

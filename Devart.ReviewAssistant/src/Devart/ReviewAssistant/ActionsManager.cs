/*
 * Keeps one cached instance per action type for the process. The first request creates it through
 * a caller factory or by reflection over public constructors whose parameter types the global
 * service provider can resolve. Later requests for the same type return the cached instance and
 * ignore any factory. CreateDelegateCommand wraps a cached action in a command that queries
 * Enabled and passes the view model to Execute.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Devart.Common.IoC;
using Devart.ReviewAssistant.Common;
using Devart.ReviewAssistant.Resources;
using Devart.ReviewAssistant.View;

namespace Devart.ReviewAssistant
{
	public class ActionsManager
	{
		private static ActionsManager _instance;
		private Dictionary<Type, IAction> _actions;

		private ActionsManager()
		{
			this._actions = new Dictionary<Type, IAction>();
		}

		private static ActionsManager Instance
		{
			get
			{
				if (_instance == null)
					_instance = new ActionsManager();
				return _instance;
			}
		}

		public static TAction Get<TAction>(CreateInstanceDelegate createInstance) where TAction : IAction
		{
			if (Instance == null)
				throw new InvalidOperationException(Strings.TheActionManagerInstanceIsNotInitialized);

			IAction res;
			if (!Instance._actions.TryGetValue(typeof(TAction), out res))
			{
				// The factory result is cast to TAction before caching, so a factory returning
				// another type throws InvalidCastException here and nothing is cached.
				res = createInstance != null ? (TAction)createInstance() : CreateAction<TAction>();
				Instance._actions[typeof(TAction)] = res;
			}
			return (TAction)res;
		}

		public static TAction Get<TAction>() where TAction : IAction
		{
			return Get<TAction>(null);
		}

		public static DelegateCommand CreateDelegateCommand<TAction>(ViewModelBase viewModel) where TAction : IAction
		{
			IAction action = (IAction)ActionsManager.Get<TAction>();
			if (action != null)
			{
				// Each call builds a new command around the shared cached action; the view model
				// is the only argument given to Execute.
				return new DelegateCommand(() => action.Enabled,
					() => action.Execute(viewModel));
			}
			return null;
		}

		private static TAction CreateAction<TAction>() where TAction : IAction
		{
			try
			{
				List<ConstructorInfo> constructors = new List<ConstructorInfo>();
				// Keeps only constructors whose every parameter type resolves to a non-null
				// service. A parameterless constructor always qualifies.
				foreach (ConstructorInfo ci in typeof(TAction).GetConstructors())
				{
					bool b = true;
					foreach (ParameterInfo pi in ci.GetParameters())
					{
						if (GlobalServiceProvider.GetService(pi.ParameterType) == null)
						{
							b = false;
							break;
						}
					}
					if (!b)
						continue;

					constructors.Add(ci);
				}

				// Orders by parameter count, fewest first. A constructor taking one service is
				// tried before one taking two.
				constructors.Sort(delegate(ConstructorInfo a, ConstructorInfo b)
				{
					if (a == null)
						throw new ArgumentNullException("a");
					if (b == null)
						throw new ArgumentNullException("b");

					return a.GetParameters().Length.CompareTo(b.GetParameters().Length);
				});

				foreach (ConstructorInfo ci in constructors)
				{
					List<object> arguments = new List<object>();
					foreach (ParameterInfo pi in ci.GetParameters())
					{
						arguments.Add(GlobalServiceProvider.GetService(pi.ParameterType));
					}

					// A constructor that throws is skipped and the next candidate is tried. If
					// none succeeds, the parameterless fallback runs, and any failure in the whole
					// process is wrapped in InvalidOperationException.
					try
					{
						return (TAction)Activator.CreateInstance(typeof(TAction), arguments.ToArray());
					}
					catch
					{
					}
				}

				return Activator.CreateInstance<TAction>();
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException(Strings.UnableToCreateAction, ex);
			}
		}

		public delegate object CreateInstanceDelegate();
	}
}

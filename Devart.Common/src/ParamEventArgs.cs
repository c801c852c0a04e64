/*
 * Event argument types that carry one or two read-only values of any type, plus a static
 * ParamEventArgs class whose From factories let the compiler infer the type arguments from the
 * values passed.
 */
using System;

namespace Devart.Common {
  [CLSCompliant(true)]
  public static class ParamEventArgs {
    /// <summary>
    /// Callers can write ParamEventArgs.From(value) without spelling out TParam.
    /// </summary>
    public static ParamEventArgs<TParam> From<TParam>(TParam param) {
      return new ParamEventArgs<TParam>(param);
    }

    public static ParamEventArgs<TParam1, TParam2> From<TParam1, TParam2>(TParam1 param1, TParam2 param2) {
      return new ParamEventArgs<TParam1, TParam2>(param1, param2);
    }
  }

  [CLSCompliant(true)]
  public class ParamEventArgs<T> : EventArgs {
    public readonly T Param;
    
    public ParamEventArgs(T param) {
      Param = param;
    }
  }

  [CLSCompliant(true)]
  public class ParamEventArgs<TParam1, TParam2> : EventArgs {
    public readonly TParam1 Param1;
    public readonly TParam2 Param2;
    
    public ParamEventArgs(TParam1 param1, TParam2 param2) {
      Param1 = param1;
      Param2 = param2;
    }
  }
}

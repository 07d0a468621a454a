/*
 * Signals that a rectangle packer found no room for a requested rectangle; the protected
 * constructor lets the exception be rebuilt by serialization, matching the Serializable attribute.
 */
using System;

namespace Nuclex.Game.Packing {
  /// <summary>
  ///   Exception being thrown when the rectangle packer could not fit the
  ///   requested rectangle into the allotted space
  /// </summary>
  [Serializable]
  public class OutOfSpaceException : Exception {
    public OutOfSpaceException() { }
    public OutOfSpaceException(string message) : base(message) { }
    public OutOfSpaceException(string message, Exception inner) : base(message, inner) { }
    protected OutOfSpaceException(
      System.Runtime.Serialization.SerializationInfo info,
      System.Runtime.Serialization.StreamingContext context
    ) : base(info, context) { }
  }
    
}

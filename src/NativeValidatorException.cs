using System;

/// <summary>
/// Internal by default and adds no members, so callers can tell it apart only by type.
/// </summary>
class NativeValidatorException: Exception {
	/// <summary>
	/// Initializes a new instance of the <see cref="NativeValidatorException"/> class.
	/// </summary>
    public NativeValidatorException() {
    }
	/// <summary>
	/// Initializes a new instance of the <see cref="NativeValidatorException"/> class.
	/// </summary>
	/// <param name="message">Message.</param>
    public NativeValidatorException(string message) :base(message) {
    }
}

using System;

namespace Next.Shell.Common.Exceptions
{
    /// <summary>
    /// The exception that is thrown when the <see cref="ICommand.Execute(object)"/> method received an invalid parameter.
    /// </summary>
    public class InvalidCommandParameterException : Exception
    {
        /// <summary>
        /// Initializes a new instance of <see cref="InvalidCommandParameterException"/> with the expected type and the invalid parameter type.
        /// </summary>
        /// <param name="excpectedType">The expected type.</param>
        /// <param name="actualType">The invalid parameter type.</param>
        /// <param name="innerException">The exception thrown by the <see cref="ICommand.Execute(object)"/> method.</param>
        public InvalidCommandParameterException(Type excpectedType, Type actualType, Exception innerException) : base(CreateErrorMessage(excpectedType, actualType), innerException) { }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidCommandParameterException"/> with the expected type and the invalid parameter type.
        /// </summary>
        /// <param name="excpectedType">The expected type.</param>
        /// <param name="actualType">The invalid parameter type.</param>
        public InvalidCommandParameterException(Type excpectedType, Type actualType) : base(CreateErrorMessage(excpectedType, actualType)) { }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidCommandParameterException"/> with the expected type.
        /// </summary>
        /// <param name="excpectedType">The expected type.</param>
        /// <param name="innerException">The exception thrown by the <see cref="ICommand.Execute(object)"/> method.</param>
        public InvalidCommandParameterException(Type excpectedType, Exception innerException) : base(CreateErrorMessage(excpectedType), innerException) { }

        /// <summary>
        /// Initializes a new instance of <see cref="InvalidCommandParameterException"/> with the expected type.
        /// </summary>
        /// <param name="excpectedType">The expected type.</param>
        public InvalidCommandParameterException(Type excpectedType) : base(CreateErrorMessage(excpectedType)) { }

        /// <summary>
        /// Used when only the expected type is known, for example a null parameter for a value-type
        /// T in AsyncCommand&lt;T&gt;.
        /// </summary>
        private static string CreateErrorMessage(Type excpectedType) => $"Invalid type for parameter. Expected Type {excpectedType}";

        /// <summary>
        /// Type names print in full, for example "Expected Type System.Int32, but received Type
        /// System.String".
        /// </summary>
        private static string CreateErrorMessage(Type excpectedType, Type actualType) => $"Invalid type for parameter. Expected Type {excpectedType}, but received Type {actualType}";
    }
}

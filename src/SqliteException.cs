/*
 * Exception subclass whose only addition is a constructor that passes a message to Exception.
 */
using System;

public class SqliteException : Exception 
{
    public SqliteException(string message) : base(message) { }
}

/*
 * Reports whether verification passed; the parameterless constructor reports false.
 */
using System;

public class VerificationEventArgs : EventArgs
{
	public VerificationEventArgs(bool isVerified)
	{
		IsVerified = isVerified;
	}

	public VerificationEventArgs()
	{
		IsVerified = false;
	}

	public bool IsVerified { get; private set; }
}

/*
 * Serializable records for a validation failure: its name, failure id and per-parameter result
 * messages.
 */
using System;

[Serializable]
public class ValidationErrorInfo
{
	public string name;

	public ValidationResaltInfo[] validationResult;

	public string failureId;
}

[Serializable]
public class ValidationResaltInfo
{
	public string param;

	public string msg;

	public string value;
}

/*
 * Declares a callback that receives a result, recipient identifiers and a request id.
 */
using System.Collections.Generic;

public delegate void SendSpinsCallback(string result, IEnumerable<string> to, string requestId);

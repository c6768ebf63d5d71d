// Stand-in for the game server's HTTP client: no game server, nothing goes on the network; a request
// is logged and answered at once with an error (code -1).
using System.Collections.Generic;
using UnityEngine;

namespace GameHTTP;

public delegate void HTTPRequestHandler(HTTPRequest request, HTTPMessage response);
public enum ErrorPopupType { None }

public class HTTPMessage
{
    public int code;
    public string message;
}

public class HTTPRequest
{
    public string module, action;
    public Dictionary<string, object> parameters = new Dictionary<string, object>();
    public ErrorPopupType PopupType;
    HTTPRequestHandler handler;

    public HTTPRequest(string module, string action, HTTPRequestHandler handler)
    {
        this.module = module;
        this.action = action;
        this.handler = handler;
    }

    public void SetParams(string key, object value) => parameters[key] = value;

    public void RequestStart()
    {
        Debug.Log($"HTTP: {module}/{action} not sent (no game server)");
        handler?.Invoke(this, new HTTPMessage { code = -1, message = "no game server in this build" });
    }
}

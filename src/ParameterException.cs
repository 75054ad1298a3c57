/*
 * Defines the exception raised for a bad parameter, and a filter that turns it into a 400 response
 * holding a GenericResp with errorCode 1 and the message.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using CVGuiMsg;

namespace GALLANIX.WebServer.Exceptions
{
    public class ParameterException : Exception
    {
        public ParameterException(string message, string functionName, int line) : base(message)
        {
        }
    }

    public class ParameterExceptionFilter : IExceptionFilter
    {
        public void OnException(ExceptionContext context)
        {
            // Other exceptions leave Result unset and propagate.
            if (context.Exception is ParameterException)
            {
                context.Result = new BadRequestObjectResult(new GenericResp { errorCode = 1, errorMessage = context.Exception.Message });
            }
        }
    }
}

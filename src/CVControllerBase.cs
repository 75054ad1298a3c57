/*
 * Serves as the base for API controllers: it reads typed query-string parameters and passes
 * request messages to the shared CVServer.Instance. GetConvertParameter returns the caller's
 * default when the key is absent. Otherwise it converts the text with the type's TypeDescriptor
 * converter under the invariant culture. Any conversion failure becomes a ParameterException,
 * which ParameterExceptionFilter turns into a 400 response.
 */
using System;
using System.ComponentModel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using GALLANIX.WebServer.Exceptions;
using WebHandlerCore;

namespace GALLANIX.WebServer
{
    public class CVControllerBase : ControllerBase
    {
        protected WebSessionInfo WebSessionInfo;

        public CVControllerBase(IServiceProvider provider)
        {
            WebSessionInfo = new WebSessionInfo();
        }

        protected T GetConvertParameter<T>(string name, string value)
        {
            try
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(value);
            }
            catch (Exception)
            {
                throw new ParameterException($"Parameter {name} has an invalid value: {value}", nameof(GetConvertParameter), 27);
            }
        }

        protected T GetConvertParameter<T>(string name, T defaultValue, string functionName)
        {
            StringValues value;
            if (!Request.Query.TryGetValue(name, out value))
            {
                return defaultValue;
            }

            // StringValues.ToString joins repeated keys with commas, so "?n=1&n=2" yields "1,2",
            // which fails int conversion and raises ParameterException.
            return GetConvertParameter<T>(name, value.ToString());
        }

        protected ProcessingInfoBase ProcessMessage(ProcessingInfoBase request, Type responseType, int userId, int localeId, string functionName, int line)
        {
            return CVServer.Instance.Process(request, responseType);
        }
    }
}

/*
 * Base for ASP.NET handlers: ProcessRequest passes each request's context to the subclass's
 * OnProcessRequest, and IsReusable false gets a new instance per request.
 */
using System.Web;

namespace com.caltazo
{
    /// <summary>
    /// 网关接口Demo的ASP.NET处理程序基类
    /// </summary>
    public abstract class BaseRequest : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            OnProcessRequest(context);
        }

        public abstract void OnProcessRequest(HttpContext context);
    }
}

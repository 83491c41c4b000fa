/*
 * These tests call _default.PointProperties against a local HttpListener that sends canned bodies.
 * A normal body comes back unchanged, and the body "No mrt file found" comes back as an empty
 * string. The second test keeps two requests open at once and answers the first with that body. It
 * checks that the other request still gets its own reply.
 */
using System.Net;
using System.Text;
using System.Threading.Tasks;
using QuateTec;
using Xunit;

public class PointPropertiesTests
{
    [Fact]
    public void ReturnsTheBodyOrEmptyWhenNoMrtFileIsFound()
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:8731/");
        listener.Start();
        var bodies = new[] { "[{\"name\":\"Present Value\"}]", "No mrt file found" };
        Task.Run(() =>
        {
            // Serves exactly one request per body, in order, so the first PointProperties call
            // gets the JSON and the second gets "No mrt file found".
            foreach (var body in bodies) Reply(listener.GetContext(), body);
        });

        Assert.Equal(bodies[0], _default.PointProperties("http://127.0.0.1:8731/points"));
        Assert.Equal("", _default.PointProperties("http://127.0.0.1:8731/points"));
        listener.Stop();
    }

    [Fact]
    public void ACallThatFindsNoMrtFileLeavesAnotherCallsRequestAlone()
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:8732/");
        listener.Start();
        var first = Task.Run(() => _default.PointProperties("http://127.0.0.1:8732/a"));
        // GetContext blocks until the first call's request arrives, so both requests are pending
        // before either is answered.
        var firstContext = listener.GetContext();
        var second = Task.Run(() => _default.PointProperties("http://127.0.0.1:8732/b"));
        var secondContext = listener.GetContext();
        Reply(firstContext, "No mrt file found");
        Assert.Equal("", first.Result);
        Reply(secondContext, "[]");
        Assert.Equal("[]", second.Result);
        listener.Stop();
    }

    private static void Reply(HttpListenerContext context, string body)
    {
        var bytes = Encoding.UTF8.GetBytes(body);
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        // Closing the response ends the body, so the waiting PointProperties call can finish
        // reading it.
        context.Response.Close();
    }
}

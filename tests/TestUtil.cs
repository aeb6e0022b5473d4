/*
 * Helpers that let tests drive a Windows Forms UI and a local server. Drive polls the open forms
 * on a UI timer and clicks whichever button the caller's callback names for each one. FreePort and
 * WaitForPort pick a loopback port for a test server and then wait until it accepts connections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;

/// <summary>両方のテストプロジェクトが使う手順：画面の部品、モーダル画面への応答、テスト用サーバーのポート</summary>
static class TestUtil
{
    internal static T Find<T>(Control form, string name) where T : Control
    {
        // The search is recursive, and it throws if no control has this name or if the match is
        // not a T.
        return (T)form.Controls.Find(name, true)[0];
    }

    /// <summary>
    /// Answers the windows that a click opens: every 100 ms each open form not yet
    /// answered is handed to answer, which returns the button (name or text) to press, or null.
    /// </summary>
    internal static System.Windows.Forms.Timer Drive(Func<Form, string> answer)
    {
        // A form enters this set only once a button has been chosen for it, so it is never clicked
        // twice.
        HashSet<Form> done = new HashSet<Form>();
        System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
        t.Interval = 100;
        t.Tick += delegate
        {
            // The open forms are copied to an array first, so forms that open or close during the
            // callbacks do not disturb the loop.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (done.Contains(f)) continue;
                string button = answer(f);
                // A null answer leaves the form unmarked, so it is asked about again on the next
                // tick.
                if (button == null) continue;
                done.Add(f);
                Button b = AllControls(f).OfType<Button>().First(c => c.Name == button || c.Text == button);
                // The click is queued rather than made here, so a dialog it opens runs its own
                // message loop outside this tick.
                f.BeginInvoke((MethodInvoker)delegate { b.PerformClick(); });
            }
        };
        t.Start();
        return t;
    }

    /// <summary>
    /// Yields each parent before its children, depth first.
    /// </summary>
    static IEnumerable<Control> AllControls(Control c)
    {
        foreach (Control child in c.Controls)
        {
            yield return child;
            foreach (Control grand in AllControls(child)) yield return grand;
        }
    }

    internal static bool IsMessageBox(Form f)
    {
        return f.GetType().Name == "MessageBoxForm";
    }

    /// <summary>127.0.0.1 の空きポート</summary>
    internal static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        // Stopping the listener frees the port, but any other process could take it before the
        // test server binds it.
        l.Stop();
        return port;
    }

    /// <summary>起動したサーバーが port で接続を受けるまで待つ（5秒まで）</summary>
    internal static void WaitForPort(int port)
    {
        for (int i = 0; i < 50; i++)
        {
            // After 50 tries of 100 ms each, the method returns without an error even if nothing
            // is listening.
            try { using (new TcpClient("127.0.0.1", port)) return; } catch (SocketException) { Thread.Sleep(100); }
        }
    }
}

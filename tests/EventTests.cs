/*
 * Exercises event formatting and raising, locale lookup and named events against an ini holding
 * locales and per-locale message tables. Arguments pushed onto an event fill %1, %2 and so on in
 * push order when evPrintf formats a message id. info writes one tab-separated line to events.log
 * and empties the argument list. Lookup falls back to locale 0 when the requested locale lacks the
 * id, and yields "" when no locale has it.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;
using static AppMgrCppSharp.EvEventManaged;

namespace AppMgrCppSharp.Tests
{
    public class EventTests
    {
        // The stand-in's own entry points, playing the native caller that hands an event in.
        [DllImport("libCVAppMgrExtern.so")]
        static extern IntPtr evEventGetObject();
        [DllImport("libCVAppMgrExtern.so")]
        static extern int EvEvent_initializeEventManaged(IntPtr evPtr, int applicationType, string applicationName, int jobId);

        // libc, to observe a named event from outside the class.
        [DllImport("libc.so.6", SetLastError = true)]
        static extern IntPtr sem_open(string name, int oflag);
        [DllImport("libc.so.6")]
        static extern int sem_trywait(IntPtr semaphore);
        [DllImport("libc.so.6")]
        static extern int sem_close(IntPtr semaphore);
        [DllImport("libc.so.6")]
        static extern int sem_unlink(string name);

        /// <summary>
        /// evPrintf takes the id as uint, while info takes int, so tests cast it back.
        /// </summary>
        const uint OperationFailed = (uint)CV_MSGS.MSG_GUIMSG_SC_OPERATIONFAIL;

        public EventTests()
        {
            // The locale 1 entry has a third placeholder. Its key is written with an uppercase hex
            // digit and is still found by the German test.
            StandIn.Write(
                "[Locales]\nen_US=0\nde_DE=1\nfr_FR=2\n" +
                "[Messages 0]\n0x2300000c=Operation failed on %1: %2\n0x23000318=Unsupported operation\n" +
                "0x230011dc=every %1 hours\n0x230011dd=every %1 minutes\n" +
                "[Messages 1]\n0x2300000C=Vorgang auf %1 fehlgeschlagen: %2 (%3)\n");
        }

        /// <summary>
        /// Returns evPrintf's result and drops the ref output, which the first test shows holds the
        /// same text. The third argument is always 0 here.
        /// </summary>
        static string Printf(EVEventCppSharp ev, uint msgId, int localeId)
        {
            string msg = null;
            return ev.evPrintf(msgId, ref msg, 0, localeId);
        }

        [Fact]
        public void EventFormatsItsMessageAndIsRaised()
        {
            var ev = new EVEventCppSharp();
            // Sets the application name and job id that later show up in the logged line.
            Assert.True(ev.initializeEventManaged(1, "Backup", 42));
            ev.setFocusForManaged("vm01", (int)PELVEVEL_PRODUCT_TYPE.CV_GALAXY, false);
            ev.push("fs01");
            // push returns the argument count after the push: 2 after "fs01" and 7.
            Assert.Equal(2, ev.push(7));
            string msg = null;
            // The last argument is the locale id; there is no [Messages 5], so the locale 0 text
            // is used.
            Assert.Equal("Operation failed on fs01: 7", ev.evPrintf(OperationFailed, ref msg, 0, 5L));
            Assert.Equal("Operation failed on fs01: 7", msg);
            // Log fields, in order: id in hex, job id, flags, application, focus, then the
            // formatted text.
            ev.info((int)OperationFailed, 42, 2);
            Assert.Equal("id=0x2300000c\tjobId=42\tflags=2\tapplication=Backup\tfocus=vm01\tOperation failed on fs01: 7\n", StandIn.Log("events.log"));
        }

        [Fact]
        public void ArgumentsAreSubstitutedInOrderAndWhole()
        {
            var ev = new EVEventCppSharp();
            ev.push("Knoten-Ä");
            ev.push("Zeitüberschreitung");
            ev.push(-3);
            // Substitution is whole and ordered: "%1" takes the first push and "%3" the third, and
            // -3 keeps its sign.
            Assert.Equal("Vorgang auf Knoten-Ä fehlgeschlagen: Zeitüberschreitung (-3)", Printf(ev, OperationFailed, 1));
        }

        [Fact]
        public void LocaleWithoutTheMessageFallsBackToLocaleZero()
        {
            var ev = new EVEventCppSharp();
            // The unsupported-operation text exists only in locale 0. The operation-unknown id is
            // in no table, so the result is empty.
            Assert.Equal("Unsupported operation", Printf(ev, (uint)CV_MSGS.MSG_GUIMSG_UNSUPPORTED_OPERATION, 1));
            Assert.Equal("", Printf(ev, (uint)CV_MSGS.MSG_TASK_OPERATIONUNKNOWN, 1));
        }

        [Fact]
        public void MinutesAndHoursHaveTheirOwnTexts()
        {
            var ev = new EVEventCppSharp();
            ev.push(15);
            // Formatting does not consume arguments, so the single pushed 15 serves both texts.
            Assert.Equal("every 15 minutes", Printf(ev, (uint)CV_MSGS.MSG_GUIMSG_MINUTES, 0));
            Assert.Equal("every 15 hours", Printf(ev, (uint)CV_MSGS.MSG_GUIMSG_HOURS, 0));
        }

        [Fact]
        public void InfoClearsTheArguments()
        {
            var ev = new EVEventCppSharp();
            ev.push("a");
            ev.push("b");
            ev.info((int)OperationFailed, 1, 0);
            // After info the list restarts at one argument. A placeholder with no argument, here
            // %2, stays as literal text.
            Assert.Equal(1, ev.push(9));
            Assert.Equal("Operation failed on 9: %2", Printf(ev, OperationFailed, 0));
        }

        [Fact]
        public void FocusIsKeptUnlessOverwritten()
        {
            var ev = new EVEventCppSharp();
            // With the overwrite flag false, the second call keeps vm01; with it true, vm03
            // replaces it.
            ev.setFocusForManaged("vm01", 1, false);
            ev.setFocusForManaged("vm02", 1, false);
            ev.info(1, 0, 0);
            ev.setFocusForManaged("vm03", 2, true);
            ev.info(1, 0, 0);
            // events.log accumulates one line per info call, so the lines index the calls in
            // order.
            string[] lines = StandIn.Log("events.log").Split('\n');
            Assert.Contains("focus=vm01", lines[0]);
            Assert.Contains("focus=vm03", lines[1]);
        }

        [Fact]
        public void EventHandedInByTheNativeCallerKeepsItsSettings()
        {
            IntPtr native = evEventGetObject();
            // The native initializer returns 1 on success. Wrapping the same pointer afterwards
            // keeps the application name it set.
            Assert.Equal(1, EvEvent_initializeEventManaged(native, 3, "Archiver", 77));
            new EVEventCppSharp(native).info(1, 77, 0);
            Assert.Contains("application=Archiver", StandIn.Log("events.log"));
        }

        [Fact]
        public void LocaleIdOfALocaleName()
        {
            var locale = new EvLocaleCppSharp();
            uint id = 0;
            Assert.Equal(0, locale.getLocaleId("de_DE", ref id));
            Assert.Equal(1u, id);
            // An unknown locale name fails and leaves id at its previous value, 1.
            Assert.NotEqual(0, locale.getLocaleId("xx_XX", ref id));
            Assert.Equal(1u, id);
        }

        [Fact]
        public void NamedEventIsSignalled()
        {
            // A fresh GUID keeps runs from meeting a leftover semaphore. The leading slash follows
            // the POSIX naming form.
            string name = "/AppMgrTest" + Guid.NewGuid().ToString("N");
            var ev = new FxNamedEventManaged(name, 0);
            // sem_open with no flags only opens an existing semaphore, so the constructor must
            // have created it.
            IntPtr observer = sem_open(name, 0);
            Assert.NotEqual(IntPtr.Zero, observer);
            try
            {
                // The -1 shows the count starts at zero as constructed.
                Assert.Equal(-1, sem_trywait(observer));
                ev.SetEvent();
                Assert.Equal(0, sem_trywait(observer));
                // SetEvent and SetEvent_Service each post exactly once; each successful trywait
                // takes one, and the final -1 shows nothing extra was posted.
                FxNamedEventManaged.SetEvent_Service(name);
                Assert.Equal(0, sem_trywait(observer));
                Assert.Equal(-1, sem_trywait(observer));
            }
            finally
            {
                sem_close(observer);
                // Named semaphores outlive the process until unlinked, so the name is removed even
                // when an assertion fails.
                sem_unlink(name);
            }
        }
    }
}

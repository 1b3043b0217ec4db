/*
 * Checks three pieces in isolation: session references and their URI path form, the async
 * operation objects that turn native completions into callbacks, and the lazy list base class
 * through a subclass that counts its calls. No service call is awaited; completions are driven
 * directly through the static thunk, Complete and Validate.
 */
using System;
using UnityAOT;
using Xunit;

namespace Multiplayer.Tests
{
    public class SessionReferenceTests
    {
        [Fact]
        public void ReferenceRoundTripsThroughItsUriPath()
        {
            ServicesMultiplayerSessionReference reference = ServicesMultiplayerSessionReference.Create("game1", "scid-1", "tmpl");
            // The path puts the SCID, the template and the session name into fixed segments, as
            // the expected string shows.
            string path = reference.ToUriPath();
            Assert.Equal("/serviceconfigs/scid-1/sessionTemplates/tmpl/sessions/game1", path);

            ServicesMultiplayerSessionReference parsed = ServicesMultiplayerSessionReference.ParseFromUriPath(path);
            // Both operators are checked because == and != are separate overloads.
            Assert.True(parsed == reference);
            Assert.False(parsed != reference);
            Assert.NotEqual(reference, ServicesMultiplayerSessionReference.Create("game2", "scid-1", "tmpl"));

            WindowsMultiplayerSessionReference windows = reference.ToWindowsMultiplayerSessionReference();
            Assert.Equal("game1", windows.SessionName);
            Assert.Equal("scid-1", windows.ServiceConfigurationId);
            Assert.Equal("tmpl", windows.SessionTemplateName);
            WindowsMultiplayerSessionReference created = WindowsMultiplayerSessionReference.Create("s", "c", "t");
            Assert.Equal("t", created.SessionTemplateName);
            // A reference built from upper-case parts is found in a set that holds the lower-case
            // one, so equality and hashing ignore case.
            Assert.Contains(WindowsMultiplayerSessionReference.Create("S", "C", "T"), new System.Collections.Generic.HashSet<WindowsMultiplayerSessionReference> { created });
        }

        /// <summary>
        /// Rejected shapes: a missing sessions segment, a wrong segment name, a trailing extra
        /// segment and an empty string.
        /// </summary>
        [Theory]
        [InlineData("/serviceconfigs/scid/sessionTemplates/tmpl")]
        [InlineData("/serviceconfigs/scid/templates/tmpl/sessions/name")]
        [InlineData("/serviceconfigs/scid/sessionTemplates/tmpl/sessions/name/extra")]
        [InlineData("")]
        public void PathNotInTheServicesFormParsesToNull(string path)
        {
            Assert.Null(ServicesMultiplayerSessionReference.ParseFromUriPath(path));
        }
    }

    public class AsyncOpTests
    {
        [Fact]
        public void CompletionsReachTheCallbackWithTheirOutcome()
        {
            ActionAsyncOp seen = null;
            // The second argument receives log text, which the throwing-callback test below reads.
            ActionAsyncOp op = new ActionAsyncOp(o => seen = o, _ => { });
            // GetHandle registers the op so that GetMyObject finds it from the handle until
            // completion removes it.
            IntPtr handle = op.GetHandle();
            Assert.Same(op, AsyncOp<ActionAsyncOp>.GetMyObject(handle));
            // The static entry completes the op for a handle with a result code; a non-zero code
            // leaves Success false and is kept unchanged in ResultCode.
            ActionAsyncOp.GenericActionThunk(0x80070057, handle);
            Assert.Same(op, seen);
            Assert.False(op.Success);
            Assert.Equal(0x80070057u, op.ResultCode);
            Assert.Null(AsyncOp<ActionAsyncOp>.GetMyObject(handle));

            GetObjectAsyncOp<ServicesMultiplayerSessionReference> get = null;
            GetObjectAsyncOp<ServicesMultiplayerSessionReference> objectOp = new GetObjectAsyncOp<ServicesMultiplayerSessionReference>(o => get = o);
            IntPtr native = ServicesMultiplayerSessionReference.Create("n", "c", "t").GetNativePtr();
            // Code 0 marks success, and the native pointer is wrapped as Result, here a reference
            // named n.
            objectOp.Complete(0, native);
            Assert.Same(objectOp, get);
            Assert.True(objectOp.Success);
            Assert.Equal("n", objectOp.Result.SessionName);
        }

        [Fact]
        public void RefusedCallFailsAtOnceAndFreesItsHandle()
        {
            bool called = false;
            GetObjectAsyncOp<ServicesMultiplayerSessionReference> op = new GetObjectAsyncOp<ServicesMultiplayerSessionReference>(o => called = true);
            IntPtr handle = op.GetHandle();
            // Validate(false) completes the op at once as failed: the callback runs, Result stays
            // null and the handle is released.
            Assert.Same(op, op.Validate(false));
            Assert.True(called);
            Assert.True(op.IsComplete);
            Assert.False(op.Success);
            Assert.Null(op.Result);
            Assert.Null(AsyncOp<GetObjectAsyncOp<ServicesMultiplayerSessionReference>>.GetMyObject(handle));
        }

        [Fact]
        public void ThrowingCallbackIsLoggedNotRethrown()
        {
            string logged = null;
            ActionAsyncOp op = new ActionAsyncOp(o => { throw new InvalidOperationException("boom"); }, m => logged = m);
            ActionAsyncOp.GenericActionThunk(0, op.GetHandle());
            Assert.Contains("boom", logged);

            // This op takes no logger, yet the exception from its callback is still caught and the
            // op stays successful.
            GetObjectAsyncOp<ServicesMultiplayerSessionReference> objectOp = new GetObjectAsyncOp<ServicesMultiplayerSessionReference>(o => { throw new InvalidOperationException("bang"); });
            objectOp.Complete(0, IntPtr.Zero);
            Assert.True(objectOp.Success);
        }
    }

    public class WrappedCachedListTests
    {
        /// <summary>
        /// Counts SetupLength and CreateIthElement calls to show the caching in WrappedCachedList.
        /// </summary>
        class CountingList : WrappedCachedList<object>
        {
            public int LengthReads;
            public int Built;
            /// <summary>
            /// A non-zero pointer, so Dispose reaches the empty DisposeChild.
            /// </summary>
            public CountingList() : base(new IntPtr(1)) { }
            protected override object CreateIthElement(int i) { Built++; return new object(); }
            protected override void SetupLength() { LengthReads++; Length = 3; }
            protected override void DisposeChild() { }
        }

        [Fact]
        public void LengthIsReadOnceAndEachElementBuiltOnce()
        {
            CountingList list = new CountingList();
            Assert.Equal(3u, list.Length);
            Assert.Equal(3u, list.Length);
            object first = list[1];
            Assert.Same(first, list[1]);
            Assert.Equal(1, list.LengthReads);
            Assert.Equal(1, list.Built);
            // Index 3 equals Length, one past the last element.
            Assert.Throws<IndexOutOfRangeException>(() => list[3]);
        }
    }
}

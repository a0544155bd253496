using System;
using System.Threading;
using Xunit;

namespace GoonCam.Tests
{
    public class WebClientWrapperTests
    {
        [Fact]
        public void ARequestThatCanNotStartStaysInError()
        {
            var failed = new ManualResetEvent(false);
            var wrapper = new WebClientWrapper().Url(null).OnError(w => failed.Set());

            wrapper.Download();

            Assert.True(failed.WaitOne(5000));
            Thread.Sleep(200);
            Assert.Equal(UploadState.Error, wrapper.State);
            Assert.IsType<AggregateException>(wrapper.Error);
        }
    }
}

using System.Threading;
using Shared.Rooms;
using Worker.Packets;
using Xunit;

namespace Worker.Tests
{
    public class StartTests
    {
        [Fact]
        public void RegistersWithTheMasterAndOpensThePlayerPort()
        {
            using (WorkerRun run = new WorkerRun())
            {
                Assert.Contains("Starting 1", run.Output);
                Assert.InRange(run.port, 3000, 59999);
                using (TestClient client = run.Join(1002))
                {
                    Assert.Equal(1, client.info.mapId);
                }
            }
        }
    }
}

using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmRanmaBD.Tests
{
    public class KNmRanmaTests
    {
        [Fact]
        public void UnaLlamadaAntesDeSetAppserverEsUnaCOMException()
        {
            Assert.Throws<COMException>(() => new KNmRanma().BuscarFechaServidor());
        }
    }
}

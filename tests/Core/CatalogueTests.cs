/*
 * Checks the meter catalogues read by MetersXmlHandler. Every model the search lists must be
 * creatable by name and have a name, interface links, serial settings and memory. One model is
 * checked against known links, serial values, memory sizes and socket ports, and every result
 * identifier must have a column header. Names and software versions come through the instance
 * built with true, headers through the one built with "header", and everything else through the
 * default one.
 */
using System.Collections.Generic;
using System.IO.Ports;
using NorveLor.CommunicationHandlers.Serial;
using NorveLor.MeterDetection;
using NorveLor.Meters;
using NorveLor.Structures;
using NorveLor.Structures.Base;
using Xunit;

namespace Tests.Core
{
    public class CatalogueTests
    {
        [Fact]
        public void EveryListedModelHasItsClassLinksNameAndMemory()
        {
            // The search creates each listed model by name and then reads its serial settings,
            // its name and its software version from the two catalogues: a model missing any of
            // them makes the search throw.
            MetersXmlHandler catalogue = new MetersXmlHandler();
            MetersXmlHandler versions = new MetersXmlHandler(true);
            // MeterToSearch gives the models the search will try; an empty list would let the loop
            // pass having checked nothing, hence the NotEmpty.
            List<Meter.MeterModel> models = new MeterDetector().MeterToSearch();
            Assert.NotEmpty(models);
            foreach (Meter.MeterModel model in models)
            {
                // The class is looked up as "NorveLor.Meters." plus the enum member's name, so a
                // model whose class is named differently or sits in another namespace fails here.
                Assert.NotNull(typeof(Meter).Assembly.GetType("NorveLor.Meters." + model));
                Assert.NotEqual("", versions.GetNameMeter(model));
                // No assertion: the check passes as long as CheckSoftwareVersion does not throw
                // for this model.
                versions.CheckSoftwareVersion(model, "1.00");
                List<Meter.InterfaceType> links = catalogue.ListOfInterfacesForMeterModel(model);
                Assert.NotEmpty(links);
                foreach (Meter.InterfaceType link in links)
                {
                    // The links must agree both ways: each interface listed for the model must
                    // list the model back.
                    Assert.Contains(model, catalogue.ListOfMeterModelsForInterface(link));
                }
                if (links.Contains(Meter.InterfaceType.SerialPort))
                {
                    // Only serial-linked models are asked for serial settings; 5 is the smallest
                    // data-bit count a serial port accepts, so a lower value means the settings
                    // were not read.
                    Assert.True(catalogue.RetrieveSerialPortSettings(model).DataBits >= 5);
                }
                // Called only to show that reading the memory structures for the model does not
                // throw.
                catalogue.ListOfMemoryStructures(model);
            }
        }

        [Fact]
        public void ModelLinksSerialSettingsAndMemorySizes()
        {
            MetersXmlHandler catalogue = new MetersXmlHandler();
            Meter.MeterModel model = Meter.MeterModel.MZC340PV;
            // The lists compare in order: the serial port comes first, then the socket.
            Assert.Equal(new List<Meter.InterfaceType> { Meter.InterfaceType.SerialPort, Meter.InterfaceType.Socket }, catalogue.ListOfInterfacesForMeterModel(model));

            SerialPortSettings serial = catalogue.RetrieveSerialPortSettings(model);
            Assert.Equal(9600, serial.BaudRate);
            Assert.Equal(Parity.None, serial.Parity);
            Assert.Equal(8, serial.DataBits);
            Assert.Equal(StopBits.One, serial.StopBits);
            Assert.Equal(Handshake.None, serial.Handshake);
            // 33 is 0x21, the byte that FrameTests feeds back as a not-acknowledge reply.
            Assert.Equal(33, serial.NackByte);

            Assert.Equal(new List<MemoryStructure.MemoryType> { MemoryStructure.MemoryType.BANKSANDCELLS }, catalogue.ListOfMemoryStructures(model));
            // BanksAndCellsConfig reads its sizes for the model on its own; there are ten ranges,
            // one per bank, and the tenth ends at 98 with 99 cells in a bank.
            BanksAndCellsConfig memory = new BanksAndCellsConfig(model);
            Assert.Equal(10, memory.NumberOfBanks);
            Assert.Equal(99, memory.NumberOfCellsInBank);
            Assert.Equal(10, memory.CellRanges.Count);
            Assert.Equal(98, memory.CellRanges[9].LastCellInBank);

            // A model without its own ports gets the catalogue's socket defaults; the remote
            // search its remote ports; the OR-1 head its own line settings.
            Assert.Equal(4001, catalogue.RetrieverSocketSettings(model).TcpPort);
            // Neither call takes a model, so each reads a single entry that applies across the
            // whole catalogue.
            Assert.Equal(4003, catalogue.RetrieverRemoteSocketSettings().TcpPort);
            Assert.Equal(9600, catalogue.RetrieveOR1Settings().BaudRate);
        }

        [Fact]
        public void EveryResultIdentifierHasAHeader()
        {
            MetersXmlHandler headers = new MetersXmlHandler("header");
            // Enum.GetValues walks every identifier, so a new member added without a header fails
            // here.
            foreach (MemoryStructure.ResultIdentificator id in System.Enum.GetValues(typeof(MemoryStructure.ResultIdentificator)))
            {
                Assert.NotEqual("", headers.GetHeaderName(id.ToString()));
            }
            // PAT10Parser reads its RCD triplets from (ResultIdentificator)(918 + 3i).
            Assert.Equal(MemoryStructure.ResultIdentificator.PAT10_RCD_TIME_1, (MemoryStructure.ResultIdentificator)918);
        }
    }
}

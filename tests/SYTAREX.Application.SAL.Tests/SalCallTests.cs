/*
 * Drives SAL classes against in-process fakes of their service contracts and checks both what each
 * call sends and what the SAL makes of the reply or the failure. Serve builds a FakeService for
 * one contract from a handler that gets the operation name and the request. It installs a
 * ServiceHelper.ServiceFactory that hands out only that fake, and returns the fake so the test can
 * read the recorded calls and whether the channel was closed. Dispose clears the factory after
 * each test, so no later test reaches an earlier fake.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using SYTAREX.Common;
using SYTAREX.Domain;
using SYTAREX.Resources;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using SYTAREX.Service.Interfaces.DataEntities;
using Xunit;

namespace SYTAREX.Application.SAL.Tests
{
    /// <summary>
    /// SAL calls through CommonSAL&lt;T&gt;.ExecuteAsync against in-process services handed out by
    /// ServiceHelper (Mono's WCF never completes the contracts' Task-returning calls). One class, so
    /// the shared ServiceHelper.ServiceFactory is never set by two tests at once.
    /// </summary>
    public class SalCallTests : IDisposable
    {
        public void Dispose() => ServiceHelper.ServiceFactory = null;

        /// <summary>
        /// Any contract other than T makes the factory throw an InvalidOperationException carrying
        /// the contract's name, so a SAL that reaches for a second service fails the test at once.
        /// </summary>
        private static FakeService<T> Serve<T>(Func<string, object, object> answer)
        {
            var fake = new FakeService<T>(answer);
            ServiceHelper.ServiceFactory = type => type == typeof(T) ? (object)fake.Service : throw new InvalidOperationException(type.Name);
            return fake;
        }

        [Fact]
        public async Task MainLineSave_SendsTheLine_AndUnpacksTheZippedReply()
        {
            // The handler stamps Id 7 on the first line it received and sends the list back
            // serialized into MainLines_Zip, so the asserts below see what Save unpacked from the
            // reply.
            var fake = Serve<IMainLineService>((op, request) =>
            {
                var sent = ((MainLineRequest)request).DataList;
                sent[0].Id = 7;
                return Task.FromResult(new MainLineResponse { MainLines_Zip = Utilities.Serialize(sent) });
            });
            var sal = new MainLineSAL { Timeout = TimeSpan.Zero };

            MainLine saved = await sal.Save(new MainLine { Name = "North" });

            // Exactly one call is recorded, under the operation name "Update": a save goes out as
            // the contract's update.
            Assert.Equal("Update", Assert.Single(fake.Calls).Key);
            Assert.Equal(7, saved.Id);
            Assert.Equal("North", saved.Name);
            // The channel is closed after a successful call, and an ErrorCode of 0 means no error
            // was recorded.
            Assert.True(fake.Closed);
            Assert.Equal(0, (int)sal.ErrorCode);
        }

        [Fact]
        public async Task ValveGet_AsksForOneValve_AndFillsItsLookupsFromZipData()
        {
            // The reply's ZipData holds serialized lists keyed by number: entry 1 carries the
            // valve, and entry 12 the main-line lookups that the SAL loads into MainLinesLookup.
            var fake = Serve<IDOValveService>((op, request) => Task.FromResult(new DOValveResponse
            {
                ZipData = new Dictionary<int, byte[]>
                {
                    [1] = Utilities.Serialize(new List<DOValve> { new DOValve { Id = 5, Name = "V5" } }),
                    [12] = Utilities.Serialize(new List<MainLineLookupData> { new MainLineLookupData { Id = 7, Name = "North" } }),
                }
            }));
            var sal = new DOValveSAL { Timeout = TimeSpan.Zero };

            // Get(5, true, false) asks by id 5, turns on both lookup flags and leaves the IO
            // preview off, as the request asserts show.
            DOValve valve = await sal.Get(5, true, false);

            var request = Assert.IsType<DOValveRequest>(Assert.Single(fake.Calls).Value);
            Assert.Equal(5, request.SelectById);
            Assert.True(request.IncludeLooupElements && request.IncludeMetersLookup);
            Assert.False(request.IncludeIOPreview);
            Assert.Equal("V5", valve.Name);
            Assert.Equal("North", Assert.Single(sal.MainLinesLookup).Name);
        }

        [Fact]
        public async Task Failures_BecomeTheSalsErrorCode_AndTheCallGivesNull()
        {
            // The handler throws whatever failure holds when it runs, so one served fake gives a
            // different exception to each call below.
            Exception failure = null;
            var fake = Serve<IMainLineService>((op, request) => throw failure);

            var sal = new MainLineSAL { Timeout = TimeSpan.Zero };
            // A fault carrying an IccServerException hands its ErrorCode to the SAL and sets the
            // localized detail text and ErrorHandled, and the call returns null; the channel is
            // closed even after the fault.
            failure = new FaultException<IccServerException>(new IccServerException { ErrorCode = (int)SytarexServerErrorCodes.DataChange, Message = "changed" });
            Assert.Null(await sal.Get(1));
            Assert.Equal(SytarexServerErrorCodes.DataChange, sal.ErrorCode);
            Assert.Equal(IccDictionary.DataChangedByAnotherUserMustRevert_Details, sal.LastExceptionDetail);
            Assert.True(sal.ErrorHandled);
            Assert.True(fake.Closed);

            // On the same SAL a CommunicationException overwrites the code with
            // CommunicationProblem and puts the exception's message into ErrorMessage.
            failure = new CommunicationException("link down");
            Assert.Null(await sal.GetAll());
            Assert.Equal(SytarexServerErrorCodes.CommunicationProblem, sal.ErrorCode);
            Assert.Equal("link down", sal.ErrorMessage);

            // On a fresh SAL, an exception of no known kind maps to UnknownException with its
            // message, and ErrorHandled stays false.
            var other = new MainLineSAL { Timeout = TimeSpan.Zero };
            failure = new InvalidOperationException("boom");
            Assert.Null(await other.GetAll());
            Assert.Equal(SytarexServerErrorCodes.UnknownException, other.ErrorCode);
            Assert.Equal("boom", other.ErrorMessage);
            Assert.False(other.ErrorHandled);
        }

        [Fact]
        public async Task ProgramSavedFromTheField_GoesAsAFieldUpdate_WithTheTimeStampChecked()
        {
            // The handler echoes the request's DataList as the reply's programs, so saved.Id shows
            // what the SAL sent.
            var fake = Serve<IIrrigationProgramService>((op, request) =>
                Task.FromResult(new IrrigationProgramResponse { IrrigationPrograms = ((IrrigationProgramRequest)request).DataList }));
            var sal = new IrrigationProgram_SAL { Timeout = TimeSpan.Zero };

            IrrigationProgram saved = await sal.SaveFromField(new IrrigationProgram { Id = 4 });

            var request = Assert.IsType<IrrigationProgramRequest>(Assert.Single(fake.Calls).Value);
            // SaveFromField marks the request as an update from the field and keeps the time-stamp
            // check on.
            Assert.True(request.UpdateFromField);
            Assert.False(request.DontCheckTimeStamp);
            Assert.Equal(4, saved.Id);
        }

        [Fact]
        public async Task WeatherStationListSave_SendsTheCallersFieldFlag()
        {
            var fake = Serve<IWeatherStationService>((op, request) => Task.FromResult(new WeatherStationResponse()));
            var sal = new WeatherStationSAL { Timeout = TimeSpan.Zero };

            // Without the flag the list save sends FromField false; passing true sends true.
            await sal.Save(new List<WeatherStation> { new WeatherStation { Id = 2 } });
            await sal.Save(new List<WeatherStation> { new WeatherStation { Id = 2 } }, true);

            Assert.Equal(2, fake.Calls.Count);
            Assert.False(((WeatherStationRequest)fake.Calls[0].Value).FromField);
            Assert.True(((WeatherStationRequest)fake.Calls[1].Value).FromField);
        }

        [Fact]
        public async Task SampleProfileUsedBy_AsksForTheUsedByList()
        {
            var fake = Serve<ISampleProfileService>((op, request) => Task.FromResult(new SampleProfileResponse()));

            await new SampleProfileSAL { Timeout = TimeSpan.Zero }.GetUsedBy();

            // GetUsedBy asks for the used-by list alone: JustUsedBy is set and JustLookup is
            // clear.
            var request = Assert.IsType<SampleProfileRequest>(Assert.Single(fake.Calls).Value);
            Assert.True(request.JustUsedBy);
            Assert.False(request.JustLookup);
        }

        [Fact]
        public async Task MailCallsThatFail_GiveAnErrorCode()
        {
            Serve<IMessageToSendService>((op, request) => throw new CommunicationException("link down"));
            var sal = new MessageToSendsSAL { Timeout = TimeSpan.Zero };

            // When the mail service fails, SendMail returns an empty request id with
            // UnexpectedError, and CheckSendMailResult gives the same code for a new id.
            var sent = await sal.SendMail("a@b.example", "header", "text");
            Assert.Equal(Guid.Empty, sent.requestId);
            Assert.Equal(EmailErrorCode.UnexpectedError, sent.emailErrorCode);
            Assert.Equal(EmailErrorCode.UnexpectedError, (await sal.CheckSendMailResult(Guid.NewGuid())).emailErrorCode);
        }

        [Fact]
        public async Task MainLineMoveThatFails_GivesTheErrorResult()
        {
            Serve<IMainLineService>((op, request) => throw new CommunicationException("link down"));
            var sal = new MainLineSAL { Timeout = TimeSpan.Zero };

            // A failed move returns -10 and records the communication failure as the SAL's error
            // code.
            Assert.Equal(-10, await sal.MoveMainLine(1, new Dictionary<IccEntityType, List<int>>(), 2));
            Assert.Equal(SytarexServerErrorCodes.CommunicationProblem, sal.ErrorCode);
        }

        [Fact]
        public async Task PasswordCallsThatFail_GiveTheirFailureValue()
        {
            Serve<IUserService>((op, request) => throw new CommunicationException("link down"));
            var sal = new UserSAL { Timeout = TimeSpan.Zero };

            // Each password call gives its failure value when the link is down: false for both
            // ChangeUserPassword overloads and 0 for ResetUserPassword.
            Assert.False(await sal.ChangeUserPassword(3, "old", "new", false));
            Assert.False(await sal.ChangeUserPassword("north", "old", "new", false));
            Assert.Equal(0, await sal.ResetUserPassword(3));
            Assert.Equal(SytarexServerErrorCodes.CommunicationProblem, sal.ErrorCode);
        }
    }
}

using System;
using System.Threading;
using SYTAREX.Service.Helper;
using SYTAREX.Service.Interfaces;
using System.Collections.Generic;

namespace SYTAREX.Application
{
    /// <summary>
    /// SAL 연동을 위한 공통 클래스
    /// </summary>
    public abstract partial class CommonSAL
    {

        /// <summary>
        /// Fields below hold per-call server state. They are shared by every call made through one
        /// instance, so a later call can overwrite an earlier call's values.
        /// </summary>
        private long timeStamp;
        private string errorMessage;
        private string lastExceptionMessage;
        private string lastExceptionDetail;
        private SytarexServerErrorCodes errorCode;

        /// <summary>
        /// 취소 토큰
        /// </summary>
        public CancellationToken CT { get { return ct; } set { ct = value; } }
        /// <summary>
        /// None by default, so calls cannot be cancelled until a token is assigned.
        /// </summary>
        protected CancellationToken ct = CancellationToken.None;

        private bool NoZip
        {
            get
            {
                if (string.IsNullOrEmpty(ServiceHelper.ServiceURI))
                {
                    return true;
                }
                if (ServiceHelper.ServiceURI.ToLower().StartsWith("net.tcp://localhost"))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 통신 타임아웃
        /// </summary>
        public TimeSpan Timeout { get { return timeout; } set { timeout = value; } }
        /// <summary>
        /// The default is 120 seconds unless a caller overrides it.
        /// </summary>
        private TimeSpan timeout = TimeSpan.FromSeconds(120);

        /// <summary>
        /// NotifyService에 유일값으로 등록하여 Unsubscribe할 떄 사용
        /// </summary>
        public UInt64 SubscribeId { get; set; }
        public int SpecialUserId { get; set; }

        public bool ForceServer { get; set; }

        public Guid Source { get; set; }

        /// <summary>
        /// NotifyService에 유일값으로 등록하여 Unsubscribe할 떄 사용
        /// </summary>
        public Guid CallbackId { get { return callbackId; } set { callbackId = value; } }
        /// <summary>
        /// Guid.Empty until a caller assigns an id.
        /// </summary>
        private Guid callbackId = Guid.Empty;

        /// <summary>
        /// 서버에서 처리하기 시작한 시간
        /// </summary>
        public long TimeStamp { get { return timeStamp; } set { timeStamp = value; } }

        public string ErrorMessage { get { return errorMessage; } set { errorMessage = value; } }

        /// <summary>
        /// 예외 발생시 메시지
        /// </summary>
        public string LastExceptionMessage { get { return lastExceptionMessage; } set { lastExceptionMessage = value; } }
        /// <summary>
        /// 예외 발생시 상세 내용
        /// </summary>
        public string LastExceptionDetail { get { return lastExceptionDetail; } set { lastExceptionDetail = value; } }

        public SytarexServerErrorCodes ErrorCode { get { return errorCode; } set { errorCode = value; } }

        /// <summary>
        /// 클라이언트에서 에러 처리 완료 되었음을 알림
        /// </summary>
        public bool ErrorHandled { get; set; }

        /// <summary>
        /// 서버 발생 예외에 대한 상세 내용 (다국어 번역 적용)
        /// </summary>
        public List<LookupData> LastExceptionDetailData { get; set; }
    }
}

/*
 * Serializable error contract that carries a message, an integer error code, a details string and
 * optional lookup detail data across the service boundary. It derives from object, not
 * System.Exception, so it cannot be thrown. Its constructors either copy the given values, cast a
 * SytarexServerErrorCodes value to int, or flatten a real Exception and its inner chain into text.
 * ToString renders the type name, code, message and details for logging.
 */
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;
using SYTAREX.Service.Interfaces.DataEntities;
using SYTAREX.Application;
using SYTAREX.Domain;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class IccServerException
    {
        [DataMember]
        public string Message { get; set; }
        [DataMember]
        public int ErrorCode { get; set; }
        [DataMember]
        public string Details { get; set; }
        //+++ #CAMBIOS_09-11-2016 // Enriquecer los overflow exceptions del controlador
        [DataMember]
        public List<LookupData> DetailData { get; set; }
        //--- #CAMBIOS_09-11-2016
        public override string ToString()
        {

            // Because the class derives from object, base.ToString() yields the full type name, so
            // the output starts with SYTAREX.Service.Interfaces.IccServerException followed by the
            // error code line.
            string strReturn = base.ToString();
            strReturn += "\nError Code: " + ErrorCode.ToString();

            if (!string.IsNullOrEmpty(Message))
            {
                strReturn += "\n" + Message;
            }

            // Details is tested only for null, so an empty Details still appends a bare newline;
            // DetailData never appears in this text.
            if (Details != null)
            {
                strReturn += "\n" + Details;
            }

            return strReturn;
        }
        public IccServerException() { }

        //+++ #CAMBIOS_09-11-2016 // Enriquecer los overflow exceptions del controlador
        public IccServerException(string message, SytarexServerErrorCodes errorCode, string details, List<LookupData> detailData)
        {
            Message = message;
            ErrorCode = (int)errorCode;
            Details = details;
            DetailData = detailData;
        }

        public IccServerException(string message, SytarexServerErrorCodes errorCode, List<LookupData> detailData)
        {
            Message = message;
            ErrorCode = (int)errorCode;
            DetailData = detailData;
        }

        /// <summary>
        /// Leaves Message and Details null, unlike the int-only constructor, which sets both to
        /// empty strings.
        /// </summary>
        public IccServerException(int errorCode, List<LookupData> detailData)
        {
            ErrorCode = errorCode;
            DetailData = detailData;
        }
        //--- #CAMBIOS_09-11-2016

        public IccServerException(string message, int errorCode, string details)
        {
            Message = message;
            ErrorCode = errorCode;
            Details = details;
        }

        public IccServerException(string message, int errorCode)
        {
            Message = message;
            ErrorCode = errorCode;
            Details = string.Empty;
        }

        public IccServerException(int errorCode)
        {
            Message = string.Empty;
            ErrorCode = errorCode;
            Details = string.Empty;
        }

        //+++ #CAMBIOS_03-03-06_WEBSERVICES
        public IccServerException(Exception ex)
        {
            // Throws NullReferenceException if ex is null, before any property is assigned.
            Details = ex.ToString();
            Message = string.Empty;
            // Walks the InnerException chain from outer to inner and joins the messages with
            // Environment.NewLine. For an outer "Load failed" wrapping an inner "Timeout", the
            // result is "Load failed" + NewLine + "Timeout". A separator is added only once
            // Message is non-empty, so leading empty messages produce no blank lines.
            for (Exception exception = ex; exception != null; exception = exception.InnerException)
            {
                if (!String.IsNullOrEmpty(Message))
                {
                    Message += System.Environment.NewLine;
                }
                Message += exception.Message;
            }
            // -1 marks an error wrapped from an exception, not taken from SytarexServerErrorCodes.
            ErrorCode = -1;
        }
        //--- #CAMBIOS_03-03-06_WEBSERVICES


        public IccServerException(string message, SytarexServerErrorCodes errorCode, string details)
        {
            Message = message;
            ErrorCode = (int)errorCode;
            Details = details;
        }

        public IccServerException(string message, SytarexServerErrorCodes errorCode)
        {
            Message = message;
            ErrorCode = (int)errorCode;
            Details = string.Empty;
        }

        public IccServerException(SytarexServerErrorCodes errorCode)
        {
            Message = string.Empty;
            ErrorCode = (int)errorCode;
            Details = string.Empty;
        }

    }
}

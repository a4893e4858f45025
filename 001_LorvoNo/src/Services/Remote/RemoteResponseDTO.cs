/*
 * Holds the result of one remote call: Error is set on failure, and Datos holds the response body
 * text on success.
 */
using System;

namespace LorvoNo.Services.Remote
{
    public class RemoteResponseDTO
    {
        public Error Error { get; set; }
        public Object Datos { get; set; }

    }
}

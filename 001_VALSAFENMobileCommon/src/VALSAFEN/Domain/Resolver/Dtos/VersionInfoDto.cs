/*
 * Version string with three flags: up to date, can be updated and forbidden.
 */
using System;

namespace VALSAFEN.Domain.Resolver.Dtos
{
    public class VersionInfoDto
    {
        public string Version { get; set; }
        public bool IsUpToDate { get; set; }
        public bool CanBeUpdated { get; set; }
        public bool IsForbidden { get; set; }
    }
}

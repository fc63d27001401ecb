/*
 * Wraps an array of news summaries; each entry matches the single-item reply except that it has no
 * Content and no Departments.
 */
using ObbeTo.Shared;
using System;

namespace ObbeTo.ResponseModels
{
    public class GetCompanyNewsReply
    {
        public CompanyNewsReply[] CompanyNews { get; set; }
    }

    public class CompanyNewsReply
    {
        public int NewsId { get; set; }
        public string Description { get; set; }
        public DateTime CreatedDate { get; set; }

        public NewsWebSettings WebSettings { get; set; }
        public NewsCompanySettings CompanySettings { get; set; }
    }
}

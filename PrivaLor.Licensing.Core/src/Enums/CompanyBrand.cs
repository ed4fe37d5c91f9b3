/*
 * Brand values with display names; the numbers are what license attributes store.
 */
using System.ComponentModel.DataAnnotations;

namespace PrivaLor.Licensing.Core.Enums;

public enum CompanyBrand
{
    [Display(Name = "PrivaLor")]
	PrivaLor = 0,
	[Display(Name = "SolreLor")]
	SolreLor = 1
}

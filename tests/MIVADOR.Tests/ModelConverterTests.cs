/*
 * Tests that StartTimeToViewModel parses a day.month.year date exactly and falls back to a later
 * time otherwise.
 */
using System;
using MIVADOR.ViewModel.Converters;
using Xunit;

namespace MIVADOR.Tests
{
    public class ModelConverterTests
    {
        [Fact]
        public void StartTimeIsParsedOrFallsBackToFiveMinutesFromNow()
        {
            Assert.Equal(new DateTime(2015, 12, 31, 23, 5, 0), ModelConverter.StartTimeToViewModel("31.12.2015", "23:05:00"));

            // Clock readings taken before and after the call bracket the fallback, which depends
            // on the current time.
            DateTime before = DateTime.Now.AddMinutes(5);
            DateTime fallback = ModelConverter.StartTimeToViewModel("2015-12-31", "23:05:00");
            Assert.InRange(fallback, before, DateTime.Now.AddMinutes(5));
        }
    }
}

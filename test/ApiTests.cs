/*
 * Integration tests that drive the API over HTTP through an in-process test host. xUnit builds a
 * new class instance for each test, and each instance points the host at its own temporary SQLite
 * file, so tests never see each other's rows. The constructor runs a shell script and sends its
 * output as a bearer token. The helpers post a record and read back its id, or fetch JSON and pull
 * ids from select lists.
 */
using System.Diagnostics;
using System.Net.Http.Json;
using Melteria.Masterdata.PagedResultToSelectTwo;
using Melteria.UserManagement.Patient;
using Microsoft.AspNetCore.Mvc.Testing;
using Volo.Abp.Application.Dtos;
using Xunit;

namespace Melteria.UserManagement.Tests
{
    public class ApiTests
    {
        private readonly WebApplicationFactory<Program> _factory = new WebApplicationFactory<Program>().WithWebHostBuilder(builder =>
            builder.UseSetting("ConnectionStrings:Default", $"Data Source={Path.GetTempPath()}{Guid.NewGuid()}.db"));

        private readonly HttpClient _client;

        public ApiTests()
        {
            // The trailing slash makes relative paths such as "patient" resolve under
            // api/usermanagement/; without it the last segment would be replaced.
            _client = _factory.CreateClient(new() { BaseAddress = new Uri("http://localhost/api/usermanagement/") });
            // A token from the sign-in service's stand-in, as a user gets one.
            var signIn = Process.Start(new ProcessStartInfo("bash", "../../../../stubs/token.sh") { RedirectStandardOutput = true })!;
            // ReadToEnd waits for the script to finish writing; Trim drops the trailing newline.
            _client.DefaultRequestHeaders.Authorization = new("Bearer", signIn.StandardOutput.ReadToEnd().Trim());
        }

        private async Task<Guid> CreateAsync(string kind, object input)
        {
            var response = await _client.PostAsJsonAsync(kind, input);
            // Reads the response into the base DTO, since only the id is needed.
            return (await response.Content.ReadFromJsonAsync<UserManagementEntityDto>())!.Id;
        }

        private async Task<T> GetAsync<T>(string url)
        {
            return (await _client.GetFromJsonAsync<T>(url))!;
        }

        private async Task<List<Guid>> GetIdsAsync(string url)
        {
            return (await GetAsync<List<SelectTwoDto<Guid>>>(url)).Select(x => x.Id).ToList();
        }

        [Fact]
        public async Task SharedRecordJobs()
        {
            var ann = await CreateAsync("patient", new { name = "Ann" });
            await CreateAsync("patient", new { name = "Abe" });
            await CreateAsync("patient", new { name = "Bob" });
            var page = await GetAsync<PagedResultDto<PatientDto>>("patient?Filter=a&SkipCount=1&MaxResultCount=1");
            // Filter "a" matches Abe and Ann but not Bob; skip 1 and take 1 gives Ann, out of a
            // total of 2.
            Assert.Equal((2, ann), (page.TotalCount, Assert.Single(page.Items).Id));

            await _client.PutAsJsonAsync($"patient/{ann}", new { name = "Ann Lee" });
            // Activation and deactivation take the id in the query string and send no body.
            await _client.PutAsync($"patient/Deactivate?id={ann}", null);
            // "lee" matches the new name "Ann Lee" without regard to case, but inactive records
            // are excluded from the results.
            Assert.Empty(await GetIdsAsync("patient/SearchAutoComplete?input=lee"));
            await _client.PutAsync($"patient/Activate?id={ann}", null);
            Assert.Equal([ann], await GetIdsAsync("patient/SearchAutoComplete?input=lee"));
            Assert.Equal("Ann Lee", (await GetAsync<PatientDto>($"patient/{ann}")).Name);

            await _client.DeleteAsync($"patient/{ann}");
            // After the delete, the lookup throws KeyNotFoundException and the filter answers 404.
            Assert.Equal(404, (int)(await _client.GetAsync($"patient/{ann}")).StatusCode);
        }

        [Fact]
        public async Task MistakesAnswer401And400And404()
        {
            // A client with no token is refused with 401; this client has no base address, so it
            // uses the full path.
            Assert.Equal(401, (int)(await _factory.CreateClient().GetAsync("api/usermanagement/patient")).StatusCode);
            // An empty name fails the Required check and returns 400.
            Assert.Equal(400, (int)(await _client.PostAsJsonAsync("patient", new { name = "" })).StatusCode);
            Assert.Equal(404, (int)(await _client.PutAsync($"patient/Activate?id={Guid.NewGuid()}", null)).StatusCode);
        }

        [Fact]
        public async Task PatientJobs()
        {
            var ann = await CreateAsync("patient", new { name = "Ann", mobile = "1", weight = 60 });
            // Bob's weight is omitted, so it is stored as 0.
            await CreateAsync("patient", new { name = "Bob", mobile = "2" });
            Assert.Equal([ann], await GetAsync<List<Guid>>("patient/GetPatientIdsWithMobile?input=1"));

            await _client.PutAsJsonAsync($"patient/UpdateWeight/{ann}", new { weight = 72.5 });
            var form = await GetAsync<CreateUpdatePatientDto>($"patient/GetForUpdate?id={ann}");
            // The weight change left name and mobile intact, and the form DTO carries all three.
            Assert.Equal(("Ann", "1", 72.5), (form.Name, form.Mobile, form.Weight));

            // Filter "an" matches only Ann; the file name comes from the returned stream content.
            var export = (await _client.GetAsync("patient/Export?Filter=an")).Content;
            Assert.Equal("Patients.xlsx", export.Headers.ContentDisposition!.FileName);
            // MiniExcel reads the first row as headers, so each row exposes a Name column.
            Assert.Equal("Ann", Assert.Single(MiniExcelLibs.MiniExcel.Query(await export.ReadAsStreamAsync(), true)).Name);
        }

        [Fact]
        public async Task PerformingPhysicianSelectLists()
        {
            var userId = Guid.NewGuid();
            var ann = await CreateAsync("performingphysician", new { name = "Ann", userId });
            var bob = await CreateAsync("performingphysician", new { name = "Bob" });
            // Cid's user id is any non-null Guid; Bob's record id is used here.
            var cid = await CreateAsync("performingphysician", new { name = "Cid", userId = bob });
            await _client.PutAsync($"performingphysician/Deactivate?id={cid}", null);

            // Cid is inactive and is left out; Ann and Bob come back in name order.
            Assert.Equal([ann, bob], await GetIdsAsync("performingphysician/GetSelectTwoList"));
            // Only Ann is both active and linked, so the list holds her user id rather than her
            // record id.
            Assert.Equal([userId], await GetIdsAsync("performingphysician/GetSelectTwoListUserIds"));
        }

        [Fact]
        public async Task ReferringPhysicianJobs()
        {
            var ann = await CreateAsync("referringphysician", new { name = "Ann", notes = "Calls first" });
            var bob = await CreateAsync("referringphysician", new { name = "Bob" });
            var cid = await CreateAsync("referringphysician", new { name = "Cid" });
            await _client.PutAsync($"referringphysician/Deactivate?id={cid}", null);
            // The string result is sent as raw text, so the body equals the notes.
            Assert.Equal("Calls first", await _client.GetStringAsync($"referringphysician/GetPhysicianNotes?id={ann}"));
            Assert.Equal([ann, bob], await GetIdsAsync("referringphysician/GetReferringPhysicianSelectList"));
            Assert.Equal([cid], await GetIdsAsync($"referringphysician/GetReferringPhysicianSelectList?ids={cid}"));

            // The id array in the body binds to deActivatedIds, while activatedId comes from the
            // query string.
            var merge = await _client.PutAsJsonAsync($"referringphysician/MergeReferringPhysician?activatedId={cid}", new[] { ann, bob });
            Assert.True(await merge.Content.ReadFromJsonAsync<bool>());
            // After the merge Ann and Bob are inactive, so Cid is the only active physician left.
            Assert.Equal([cid], await GetIdsAsync("referringphysician/GetReferringPhysicianSelectList"));
        }
    }
}

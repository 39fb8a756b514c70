// Namespace holder: the Data requests name Unity.Services.CloudSave.Internal.Scheduler in a
// using directive but call nothing in it (requests are sent directly, nothing is scheduled), so
// the namespace has no types of its own.
namespace Unity.Services.CloudSave.Internal.Scheduler
{
}

// DeserializationSettings names MissingMemberHandling without a using directive: it is
// Newtonsoft.Json's enum (Ignore or Error), made visible to it here.
global using MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling;

#!/usr/bin/env bash
# Stand-in for the sign-in service, which is not rebuilt: prints an HS256 bearer token, valid for an
# hour, signed with the AuthServer settings in src/appsettings.json.
setting() { sed -n "s/.*\"$1\": *\"\([^\"]*\)\".*/\1/p" "$(dirname "$0")/../src/appsettings.json"; }
base64url() { openssl base64 -A | tr '+/' '-_' | tr -d '='; }
header=$(printf '{"alg":"HS256","typ":"JWT"}' | base64url)
payload=$(printf '{"sub":"user","iss":"%s","aud":"%s","exp":%d}' "$(setting Issuer)" "$(setting Audience)" $(($(date +%s) + 3600)) | base64url)
signature=$(printf '%s.%s' "$header" "$payload" | openssl dgst -sha256 -hmac "$(setting SigningKey)" -binary | base64url)
echo "$header.$payload.$signature"
